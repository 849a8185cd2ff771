/*
 * Carries one patient with its lookup choices held as nullable ids, so an unset choice stays null,
 * plus its general health info entries.
 */
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;

namespace VelraNo.Application.DTOs.Responses.Patient;

/// <summary>
/// One patient: the person's own fields from its User, the patient's own fields and its
/// insurance's name.
/// </summary>
public class SinglePatientResponse
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string NationalCode { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string FatherName { get; set; }
    public string Mobile { get; set; }
    public DateTime? BirthDate { get; set; }
    /// <summary>
    /// Gender is nullable, so an unknown gender stays null.
    /// </summary>
    public Gender? Gender { get; set; }
    public int? InsuranceId { get; set; }
    public string InsuranceName { get; set; }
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
    /// <summary>
    /// True when the patient has SMS notifications turned off; SmsPhone is still returned.
    /// </summary>
    public bool DisableSmsNotifications { get; set; }
    /// <summary>
    /// CustomId and ArchiveCode are kept separate from Id and UserId.
    /// </summary>
    public int CustomId { get; set; }
    public string ArchiveCode { get; set; }
    public int? GroupId { get; set; }
    /// <summary>
    /// Its item type comes from the Requests.GeneralHealthInfo namespace imported above.
    /// </summary>
    public List<GeneralHealthInfoBodyFullDataResponse> GeneralHealthInfo { get; set; }
}
