namespace VelraNo.Application.DTOs.Requests.WaitingVisit;

public class WaitingVisitParams
{
    public int DoctorId { get; set; }
    public int AssistantId { get; set; }
    public int? AttendanceId { get; set; }
    public string Visit { get; set; }
    public string Service { get; set; }
    public string VisitAndService { get; set; }
}
