namespace VelraNo.Application.DTOs.Responses.BodyOrgan;

public class GetBodyOrganResponse
{
}
