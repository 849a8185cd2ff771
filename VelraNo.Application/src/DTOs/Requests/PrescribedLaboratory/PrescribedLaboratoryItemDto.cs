namespace VelraNo.Application.DTOs.Requests.PrescribedLaboratory;

/// <summary>
/// One laboratory test prescribed for a reception: its LOINC code and the insurer it is prescribed under.
/// </summary>
public class PrescribedLaboratoryItemDto
{
    public int? InsuranceId { get; set; }
    public string LoincCode { get; set; }
}
