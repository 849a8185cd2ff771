/*
 * Query for the free times of a center, optionally narrowed to one department.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCenterFreeTimesParams
{
    public string? NationalCode { get; set; }
    public string? SecretKey { get; set; }
    public int? DepartmentId { get; set; }
    public DateTime InputDate { get; set; }
    public DateTime? Date { get; set; }
    /// <summary>
    /// Defaults to 1 when the caller leaves it out.
    /// </summary>
    public int ShowMonthCount { get; set; } = 1;
}
