namespace VelraNo.Application.DTOs.Requests.Interests;

public class AddInterestDto
{
}
