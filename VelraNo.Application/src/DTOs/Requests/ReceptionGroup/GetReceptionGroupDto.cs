namespace VelraNo.Application.DTOs.Requests.ReceptionGroup;

/// <summary>
/// The ReceptionGroup's own columns, matched by name.
/// </summary>
public class GetReceptionGroupDto
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
    public string Color { get; set; }
    public string Icon { get; set; }
}
