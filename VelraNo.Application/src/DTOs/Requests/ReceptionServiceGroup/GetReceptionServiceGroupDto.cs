namespace VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;

/// <summary>
/// The ReceptionServiceGroup's own columns, matched by name.
/// </summary>
public class GetReceptionServiceGroupDto
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
    public int? DepartmentId { get; set; }
}
