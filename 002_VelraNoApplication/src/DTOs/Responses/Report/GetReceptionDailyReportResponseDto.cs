namespace VelraNo.Application.DTOs.Responses.Report;

public class GetReceptionDailyReportResponseDto
{
    public string ReceptionState { get; set; }
    public int ReceptionStateCount { get; set; }
    public string ReceptionRecords { get; set; }
    public string List { get; set; }

    public class GetReceptionDailyReportResponseDetailDto
    {
        public int CreatorId { get; set; }
        public int DoctorId { get; set; }
        public string CreatorFullName { get; set; }
        public string DoctorFullName { get; set; }
        public int Count { get; set; }
        public long ReceivedAmount { get; set; }
    }
}
