namespace VelraNo.Application.DTOs.Requests.Clinic;

public class ClinicUniqueIdDto
{
}
