namespace VelraNo.Application.DTOs.Responses.Secretary;

public class SecretaryListResponse
{
}
