/*
 * Carries one doctor's record as a flat shape: the linked user's names, expertise and medical
 * system codes, cooperation percent, color, bio, titles, automation login, visit length,
 * online-booking flags, employment and insurance numbers, and a municipality group that may be
 * null.
 */
namespace VelraNo.Application.DTOs.Responses.Doctor;

public class SingleDoctorResponse
{
    public int Id { get; set; }
    public int UserId { get; set; }
    public string UserFirstName { get; set; }
    public string UserLastName { get; set; }
    public int ExpertiseId { get; set; }
    public string MedicalSystemCode { get; set; }
    public float PersentOfCooperation { get; set; }
    public string DoctorColor { get; set; }
    public string Bio { get; set; }
    public string Comment { get; set; }
    public bool OverFifteenYearsExperience { get; set; }
    public string PageantTitle { get; set; }
    public string ProfessionalTitle { get; set; }
    public string AutomationUsername { get; set; }
    public string AutomationPassword { get; set; }
    public bool ShowInOnlineReserveTime { get; set; }
    public int DurationOfVisit { get; set; }
    public bool WithoutLogin { get; set; }
    public string EmploymentType { get; set; }
    public string PersonnelNumber { get; set; }
    public string InsuranceNumber { get; set; }
    public MunicipalityDoctorGroup? MunicipalityDoctorCode { get; set; }
}
