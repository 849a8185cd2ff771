namespace VelraNo.Application.DTOs.Requests.Departmetns;
/// <summary>
/// CenterId is a sequence, so one doctor may carry several center Guids.
/// </summary>
public class IxlaLixGetDoctorSelectListResponse
{
    public int DoctorId { get; set; }
    public int DayVisitTime { get; set; }
    public IEnumerable<Guid> CenterId { get; set; }
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public string? Bio { get; set; }
    public bool OverFifteenYearsExperience { get; set; }
    public string? ExpertiseName { get; set; }
    public string? NationalCode { get; set; }
    public string? Comment { get; set; }
    public string? CityName { get; set; }
    public string? StateName { get; set; }
    public string? NumberMedicalSystem { get; set; }
    public int Gender { get; set; }
    public string? Mobile { get; set; }

    /// <summary>
    /// Each service carries its own CenterId, naming which of the doctor's centers it belongs to.
    /// </summary>
    public IEnumerable<IxlaLixGetServiceNamesResponse>? Services { get; set; }
}
