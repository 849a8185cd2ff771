namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// Filters of the most used center services.
/// </summary>
public class GetCommonCenterRequestParams
{
    public int? DepartmentId { get; set; }
    public int? DoctorId { get; set; }
    public int Take { get; set; } = 10;
}
