namespace VelraNo.Application.DTOs.Requests.PatientGroup;

/// <summary>
/// The PatientGroup's own columns, matched by name.
/// </summary>
public class GetPatientGroupSelectListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Title { get; set; }
}
