/*
 * A doctor's session, which may be null, and the IsTwoStep flag.
 */
namespace VelraNo.Application.DTOs.Responses.SalamatUi;

public class GetDoctorSessionResponse
{
    public string? Session { get; set; }
    public bool IsTwoStep { get; set; }
}
