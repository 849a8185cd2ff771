namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// The materials' part of a reception's amount (CalculateReceptionResponse.MaterialPrice), beside
/// ServiceInfo for the services: the used materials' cost and its split into the patient's, the
/// insurer's and the supplementary insurer's shares. A calculation's request carries no materials,
/// so only a saved reception's amounts fill it.
/// </summary>
public class MaterialInfo
{
    public long Cost { get; set; }
    public long PatientShareAmount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
}
