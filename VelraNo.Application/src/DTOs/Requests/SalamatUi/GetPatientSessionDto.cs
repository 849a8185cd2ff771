namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class GetPatientSessionDto
{
    public int PatientId { get; set; }
    /// <summary>
    /// Nullable; an omitted flag is read as false.
    /// </summary>
    public bool? CreateIHIO { get; set; }
}
