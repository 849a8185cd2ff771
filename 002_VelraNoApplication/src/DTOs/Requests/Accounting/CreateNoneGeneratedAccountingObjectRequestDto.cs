namespace VelraNo.Application.DTOs.Requests.Accounting;

public class CreateNoneGeneratedAccountingObjectRequestDto
{
    public string? Type { get; set; }
    public List<int>? Ids { get; set; }
}
