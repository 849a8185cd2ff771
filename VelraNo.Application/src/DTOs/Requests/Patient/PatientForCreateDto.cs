namespace VelraNo.Application.DTOs.Requests.Patient;

/// <summary>
/// The patient part of a new patient: the lookups it points at are checked before the patient is
/// saved, and the archive code and group go to the center's custom id and patient group.
/// </summary>
public class PatientForCreateDto
{
    public int InsuranceId { get; set; }
    public int? InsuranceFundsId { get; set; }
    public int? SupplementInuranceId { get; set; }
    public int? JobId { get; set; }
    public int? EducationId { get; set; }
    public int? MaritalStatusId { get; set; }
    public int? ReasonForReferenceId { get; set; }
    public int? CityId { get; set; }
    public int? AreaId { get; set; }
    public int? ReagentId { get; set; }
    public int? AwarenessMethodId { get; set; }
    public string SmsPhone { get; set; }
    public bool DisableSmsNotifications { get; set; }
    public long AccountBalance { get; set; }
    public string ArchiveCode { get; set; }
    public int? GroupId { get; set; }
}
