namespace VelraNo.Application.DTOs.Requests.Interests;

public class UpdateInterestDto
{
    public int Id { get; set; }
}
