namespace VelraNo.Application.DTOs.Responses.Patient;

public class GetPatientSessionResponse
{
    public string? Session { get; set; }
    public string IHIOCitizenSession { get; set; }
}
