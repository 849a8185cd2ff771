/*
 * Carries a reception view in one response, with ids beside readable names for patient, doctor,
 * department and insurance.
 */
using VelraNo.Application.DTOs.Requests.Reception;

namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// A reception with its patient, providers, amounts, services and payments.
/// </summary>
public class GetReceptionInfoResponse
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public string UniqueId { get; set; }
    public DateTime ReceptionDate { get; set; }
    public int PatientId { get; set; }
    public string PatientFullName { get; set; }
    public int? DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public int? AssistantId { get; set; }
    public int? DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public int? InsuranceId { get; set; }
    public string InsuranceName { get; set; }
    /// <summary>
    /// Amounts are whole numbers held as long; ServicesCost, PayAble, Paid and Balance are separate
    /// values, not computed here.
    /// </summary>
    public long ServicesCost { get; set; }
    public long PayAble { get; set; }
    public long Paid { get; set; }
    public long Balance { get; set; }
    public string Comment { get; set; }
    /// <summary>
    /// Typed as the ReceptionStatus enum despite the Id suffix.
    /// </summary>
    public ReceptionStatus StatusId { get; set; }
    public bool NeedApproval { get; set; }
    public bool IsVisited { get; set; }
    public List<ReceptionServiceForResponse> Services { get; set; }
    /// <summary>
    /// Payment items use ReceptionPaymentDto from the Requests.Reception namespace imported above.
    /// </summary>
    public List<ReceptionPaymentDto> Payments { get; set; }
}
