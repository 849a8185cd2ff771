namespace VelraNo.Application.DTOs.Responses.BodyOrgan;

/// <summary>
/// The BodyOrgan's own columns, matched by name.
/// </summary>
public class GetBodyOrganResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Name { get; set; }
    public int? ParentId { get; set; }
}
