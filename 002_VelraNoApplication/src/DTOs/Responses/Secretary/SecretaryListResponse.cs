namespace VelraNo.Application.DTOs.Responses.Secretary;

public class SecretaryListResponse
{
    public int Id { get; set; }
}
