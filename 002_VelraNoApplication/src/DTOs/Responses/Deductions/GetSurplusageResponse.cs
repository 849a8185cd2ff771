namespace VelraNo.Application.DTOs.Responses.Deductions;

public class GetSurplusageResponse
{
}
