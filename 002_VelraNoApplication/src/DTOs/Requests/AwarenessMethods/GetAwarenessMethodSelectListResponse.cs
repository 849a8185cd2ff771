namespace VelraNo.Application.DTOs.Requests.AwarenessMethods;

public class GetAwarenessMethodSelectListResponse
{
}
