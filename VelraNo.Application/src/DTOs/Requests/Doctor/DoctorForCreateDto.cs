namespace VelraNo.Application.DTOs.Requests.Doctor;

/// <summary>
/// The doctor part of a new doctor: what is mapped onto the doctor (its color, bio and titles
/// among them), the signature as base64, the doctor's user names and passwords for the Salamat,
/// Tamin and armed forces services, and the employment details kept per center.
/// </summary>
public class DoctorForCreateDto : IDoctorCenterInfo
{
    public int ExpertiseId { get; set; }
    public string MedicalSystemCode { get; set; }
    public float PersentOfCooperation { get; set; }
    public bool ShowInOnlineReserveTime { get; set; }
    public int DurationOfVisit { get; set; }
    public bool WithoutLogin { get; set; }
    public string DoctorColor { get; set; }
    public string Bio { get; set; }
    public string Comment { get; set; }
    public bool OverFifteenYearsExperience { get; set; }
    public string PageantTitle { get; set; }
    public string ProfessionalTitle { get; set; }
    public string Signature { get; set; }
    public string SalamatUsername { get; set; }
    public string SalamatPassword { get; set; }
    public string TaminServiceDeliveryUsername { get; set; }
    public string TaminServiceDeliveryPassword { get; set; }
    public string ArmedForceUsername { get; set; }
    public string ArmedForcePassword { get; set; }
    public string EmploymentType { get; set; }
    public string InsuranceNumber { get; set; }
    public string PersonnelNumber { get; set; }
    public MunicipalityDoctorGroup? MunicipalityDoctorCode { get; set; } = MunicipalityDoctorGroup.Doctor;
}
