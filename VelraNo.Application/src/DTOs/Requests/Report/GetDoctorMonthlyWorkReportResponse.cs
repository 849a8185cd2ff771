/*
 * A doctor's monthly work report: header fields naming the month and the doctor, a list of per-day
 * rows, and a byte array in Data. Each nested ListDto row carries one day's date text, weekday,
 * visit count and price, nullable in and out times, worked hours, service cost and the doctor's
 * share.
 */
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetDoctorMonthlyWorkReportResponse
{
    public string MonthName { get; set; }
    public string DoctorFullName { get; set; }
    public List<ListDto> List { get; set; }
    public int YearMonth { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
    public string PersianDateString { get; set; }
    public string DoctorName { get; set; }
    public byte[] Data { get; set; }

    public class ListDto
    {
        public string Date { get; set; }
        public string WeekDay { get; set; }
        public int VisitCount { get; set; }
        public long VisitPrice { get; set; }
        public TimeSpan? InTime { get; set; }
        public TimeSpan? OutTime { get; set; }
        public DateTime ReceptionDate { get; set; }
        public int TotalWorkedHour { get; set; }
        public long ServiceCost { get; set; }
        public long DoctorShareAmount { get; set; }
    }
}
