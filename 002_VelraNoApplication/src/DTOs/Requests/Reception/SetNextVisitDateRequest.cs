namespace VelraNo.Application.DTOs.Requests.Reception;

public class SetNextVisitDateRequest
{
}
