namespace VelraNo.Application.DTOs.Responses.Deductions;

/// <summary>
/// Carries a surplusage's id and name for a select list.
/// </summary>
public class GetSurplusageSelectListResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
