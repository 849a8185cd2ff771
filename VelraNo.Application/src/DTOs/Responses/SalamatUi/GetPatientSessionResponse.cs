/*
 * A patient's session, which may be null, and the IHIO citizen session.
 */
namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class GetPatientSessionResponse
{
    public string? Session { get; set; }
    public string IHIOCitizenSession { get; set; }
}
