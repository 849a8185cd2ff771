/*
 * Query parameters for a center's free times by assistant and doctor, with optional department,
 * shift range and date.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetCenterFreeTimesParams
{
    public int AssistantId { get; set; }
    public int DoctorId { get; set; }
    public int? DepartmentId { get; set; }
    public int? CenterAssistantShiftRangeId { get; set; }
    public DateTime InputDate { get; set; }
    public DateTime? Date { get; set; }
    /// <summary>
    /// Defaults to one month when the caller omits it.
    /// </summary>
    public int ShowMonthCount { get; set; } = 1;
}
