namespace VelraNo.Application.DTOs.Responses.PrescribeGroup;

public class GetPrescribeGroupResponse
{
}
