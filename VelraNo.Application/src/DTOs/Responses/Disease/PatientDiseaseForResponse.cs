namespace VelraNo.Application.DTOs.Responses.Disease;

/// <summary>
/// The PatientDisease's own columns, with the disease's name and its parent's.
/// </summary>
public class PatientDiseaseForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int PatientId { get; set; }
    public int DiseaseId { get; set; }
    public int? ReceptionId { get; set; }
    public string Description { get; set; }
    public string DiseaseName { get; set; }
    public string ParentName { get; set; }
}
