namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorMonthlyWorkReportResponse
{
    public string MonthName { get; set; }
    public string DoctorFullName { get; set; }
    public string List { get; set; }
    public int YearMonth { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public string PersianDateString { get; set; }
    public string DoctorName { get; set; }
    public byte[] Data { get; set; }

    public class ListDto
    {
        public DateTime Date { get; set; }
        public int WeekDay { get; set; }
        public int VisitCount { get; set; }
        public long VisitPrice { get; set; }
        public DateTime InTime { get; set; }
        public DateTime OutTime { get; set; }
        public DateTime ReceptionDate { get; set; }
        public int TotalWorkedHour { get; set; }
        public long ServiceCost { get; set; }
        public long DoctorShareAmount { get; set; }
    }
}
