/*
 * Reply with the new citizen session id and whether the citizen is covered.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateCitizenSessionResponse
{
    public string citizenSessionId { get; set; }
    public bool isCovered { get; set; }
}
