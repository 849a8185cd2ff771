namespace VelraNo.Application.DTOs.Responses.Clinic;

public class ClinicListForResponse
{
}
