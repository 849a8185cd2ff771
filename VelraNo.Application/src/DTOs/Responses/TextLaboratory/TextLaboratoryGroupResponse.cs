namespace VelraNo.Application.DTOs.Responses.TextLaboratory;

/// <summary>
/// The TextLaboratoryGroup's own columns, matched by name.
/// </summary>
public class TextLaboratoryGroupResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Title { get; set; }
    public int DoctorId { get; set; }
}
