namespace VelraNo.Application.DTOs.Responses.ServiceDetailSteps;

public class GetServiceDetailStepSelectListResponse
{
}
