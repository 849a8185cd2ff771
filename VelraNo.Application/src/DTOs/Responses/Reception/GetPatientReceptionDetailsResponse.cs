namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// A reception of a patient with its services.
/// </summary>
public class GetPatientReceptionDetailsResponse : GetPatientReceptionResponse
{
    public List<ReceptionServiceForResponse> Services { get; set; }
}
