namespace VelraNo.Application.DTOs.Requests.ExpertiseCustomCode;

public class UpdateExpertiseCustomCodeDto
{
    public int Id { get; set; }
    public string Code { get; set; }
}
