/*
 * A step of a service detail, tied to it by ServiceDetailId and placed by Order; ClinicId and
 * OfficeId are both nullable.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDetailSteps;

/// <summary>
/// The ServiceDetailStep's own columns, matched by name.
/// </summary>
public class GetServiceDetailStepSelectListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int ServiceDetailId { get; set; }
    public string Name { get; set; }
    public int Order { get; set; }
}
