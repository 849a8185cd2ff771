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
}
