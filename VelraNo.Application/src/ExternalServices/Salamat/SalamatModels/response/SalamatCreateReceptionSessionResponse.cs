/*
 * Reply holding the citizen session id created by a reception session request.
 */
namespace VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

public class SalamatCreateReceptionSessionResponse
{
    public string citizenSessionId { get; set; }
}
