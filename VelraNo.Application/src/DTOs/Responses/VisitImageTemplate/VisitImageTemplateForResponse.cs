namespace VelraNo.Application.DTOs.Responses.VisitImageTemplate;

/// <summary>
/// The VisitImageTemplate's own columns, matched by name.
/// </summary>
public class VisitImageTemplateForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int DoctorId { get; set; }
    public string Image { get; set; }
}
