namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class GetPatientSessionDto
{
    public int PatientId { get; set; }
    /// <summary>
    /// Nullable, so an omitted flag can be told apart from false.
    /// </summary>
    public bool? CreateIHIO { get; set; }
}
