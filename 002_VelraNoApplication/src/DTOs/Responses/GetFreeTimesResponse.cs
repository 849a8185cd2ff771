namespace VelraNo.Application.DTOs.Responses;

public class GetFreeTimesResponse
{
    public DateOnly Date { get; set; }
    public string Times { get; set; }
}
