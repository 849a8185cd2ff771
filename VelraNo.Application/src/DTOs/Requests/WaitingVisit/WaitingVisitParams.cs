/*
 * Filters a waiting list by an optional doctor, assistant or attendance, with three independent
 * bool flags that each default to false.
 */
namespace VelraNo.Application.DTOs.Requests.WaitingVisit;

public class WaitingVisitParams
{
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public int? AttendanceId { get; set; }
    public bool Visit { get; set; }
    public bool Service { get; set; }
    public bool VisitAndService { get; set; }
}
