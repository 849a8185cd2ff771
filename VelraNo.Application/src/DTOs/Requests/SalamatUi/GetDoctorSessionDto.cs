/*
 * Request for a doctor session, with an optional force update flag.
 */
namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class GetDoctorSessionDto
{
    public bool? ForceUpdate { get; set; }
}
