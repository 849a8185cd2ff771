/*
 * Wraps a center service's reserve times as a list of days, with the service id and name, the
 * users, an item count, and the dates and summary values held as strings.
 */
using VelraNo.Application.DTOs.Responses.SharedFolder;

namespace VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;

public class GetCenterServiceReserveTimeResponse
{
    public List<CenterServiceReserveTimeDay> Days { get; set; }
    public int ServiceDetailId { get; set; }
    public List<SharedFolderUserResponse> Users { get; set; }
    /// <summary>
    /// A plain number set by whoever fills the object; it is not derived from Days here.
    /// </summary>
    public int ItemCount { get; set; }
    public string Duration { get; set; }
    public string CenterServiceReserveTimeDays { get; set; }
    public string StartDate { get; set; }
    public string EndDate { get; set; }
    public string ResultDays { get; set; }
    public string NumberOfAcceptedServices { get; set; }
    public string ServiceName { get; set; }
}
