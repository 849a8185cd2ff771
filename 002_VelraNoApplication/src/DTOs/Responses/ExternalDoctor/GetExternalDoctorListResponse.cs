namespace VelraNo.Application.DTOs.Responses.ExternalDoctor;

public class GetExternalDoctorListResponse
{
}
