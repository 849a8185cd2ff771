namespace VelraNo.Application.DTOs.Responses.Drugs;

public class GetDrugsResponse
{
}
