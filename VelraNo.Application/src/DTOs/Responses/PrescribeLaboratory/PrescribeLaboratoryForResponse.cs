namespace VelraNo.Application.DTOs.Responses.PrescribeLaboratory;

/// <summary>
/// The PrescribedLaboratory's own columns, matched by name.
/// </summary>
public class PrescribeLaboratoryForResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int ReceptionId { get; set; }
    public int? InsuranceId { get; set; }
    public string LoincCode { get; set; }
}
