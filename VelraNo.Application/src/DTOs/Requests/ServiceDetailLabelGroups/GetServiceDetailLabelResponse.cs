namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabelGroups;

/// <summary>
/// The ServiceDetailLabel's own columns, matched by name.
/// </summary>
public class GetServiceDetailLabelResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
}
