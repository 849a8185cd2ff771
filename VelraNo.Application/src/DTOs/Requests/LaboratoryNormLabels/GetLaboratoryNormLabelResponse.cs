namespace VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;

/// <summary>
/// The LaboratoryNormLabel's own columns, matched by name.
/// </summary>
public class GetLaboratoryNormLabelResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Title { get; set; }
}
