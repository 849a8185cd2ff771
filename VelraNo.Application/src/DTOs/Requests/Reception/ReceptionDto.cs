/*
 * Groups the reception's fields into the patient and the staff, the insurances with their
 * contracts, optional links such as reagent, room, queue and coupon, the dates, the amounts, and
 * the fingerprint bytes. Most links are nullable; PatientId and DepartmentId are required ints.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The reception part of a submit or calculate request; mapped onto the Reception entity.
/// </summary>
public class ReceptionDto
{
    public int PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public int? ExternalDoctorId { get; set; }
    public int DepartmentId { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public int? InsuranceContractId { get; set; }
    public int? SupplemetInuranceContractId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int? ReagentId { get; set; }
    public int? RoomId { get; set; }
    public int? QueueId { get; set; }
    public int? CouponId { get; set; }
    /// <summary>
    /// Nullable, so a request may leave the reception date unset.
    /// </summary>
    public DateTime? ReceptionDate { get; set; }
    public DateTime? AnswerDate { get; set; }
    public long ServicesCost { get; set; }
    public long PayAble { get; set; }
    public long Paid { get; set; }
    public long PatientShare { get; set; }
    public long InsuranceShare { get; set; }
    /// <summary>
    /// Nullable, unlike the other amounts, so it can be left unset rather than 0.
    /// </summary>
    public long? SupplemetInuranceShareAmount { get; set; }
    public string Comment { get; set; }
    public string SalamatReferenceCode { get; set; }
    /// <summary>
    /// A list of assistant ids, kept beside the single AssistantId.
    /// </summary>
    public List<int> AssistantSelected { get; set; }
    /// <summary>
    /// Raw byte arrays; both Json.NET and System.Text.Json carry a byte[] as a base64 string in
    /// JSON.
    /// </summary>
    public byte[] FingerPrintDataBytes { get; set; }
    public byte[] FingerPrintImageBytes { get; set; }
}
