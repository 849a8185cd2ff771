/*
 * Carries one log entry: its type, creator, clinic or office, IP and description, and the date the
 * logged object was created. It also holds optional links to the reception, patient, doctor,
 * secretary, assistant, gallery, device, tariff or insurance contract it concerns.
 */
namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// The History's own columns, matched by name.
/// </summary>
public class GetLogResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int? CreatorId { get; set; }
    public PrilalorLogType LogType { get; set; }
    public int? ReceptionId { get; set; }
    public int? PatientId { get; set; }
    public int? DoctorId { get; set; }
    public int? SecretaryId { get; set; }
    public int? AssistantId { get; set; }
    public int? GalleryId { get; set; }
    public int? ServiceDeviceId { get; set; }
    public string Ip { get; set; }
    public string Description { get; set; }
    public int? CenterTariffId { get; set; }
    public int? InsuranceContractId { get; set; }
    public DateTime? ObjectCreationDate { get; set; }
}
