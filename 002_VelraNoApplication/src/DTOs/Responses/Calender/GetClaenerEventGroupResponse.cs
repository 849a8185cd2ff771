namespace VelraNo.Application.DTOs.Responses.Calender;

public class GetClaenerEventGroupResponse
{
}
