namespace VelraNo.Application.DTOs.Requests.Departmetns;
/// <summary>
/// CenterId is a sequence, so one patient may carry several center Guids. BirthDate may be absent.
/// </summary>
public class IxlaLixGetPatientSelectListResponse
{
    public int PatientId { get; set; }
    public IEnumerable<Guid> CenterId { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? NationalCode { get; set; }
    public int Gender { get; set; }
    public string? Mobile { get; set; }
    public DateTime? BirthDate { get; set; }
    public string? Email { get; set; }
    public string? CityName { get; set; }
    public string? StateName { get; set; }
    public string? PatientName { get; set; }
    public string? FatherName { get; set; }
    public int? InsuranceType { get; set; }
    public string? InsuranceName { get; set; }
    public string? InsuranceNumber { get; set; }
    public Gender? Sex { get; set; }
    public string? Description { get; set; }
    public bool IranianCitizen { get; set; }
    public string? MaritalStatus { get; set; }
    public string? Age { get; set; }
    public string? PhoneNumber { get; set; }
    public bool IsDoctorWorkerSecretary { get; set; }
    /// <summary>
    /// The secretary's clinic and doctor: a list of SecretaryDto.SecretaryClinic for a secretary
    /// who works for a doctor, otherwise one SecretaryDto of the patient's center.
    /// </summary>
    public object? SecretaryData { get; set; }
    /// <summary>
    /// The patient's national code, or for a foreigner the accounting detail id of their country.
    /// </summary>
    public string? Id { get; set; }

    public class SecretaryDto
    {
        public string? ClinicName { get; set; }
        public string? DoctorName { get; set; }

        public class SecretaryClinic
        {
            public string? ClinicName { get; set; }
            public string? DoctorName { get; set; }
        }
    }
}
