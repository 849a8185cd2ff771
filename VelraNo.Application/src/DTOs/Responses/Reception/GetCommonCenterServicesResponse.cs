namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// A center service with the number of times it was received.
/// </summary>
public class GetCommonCenterServicesResponse
{
    public int CenterServiceDetailId { get; set; }
    public string Title { get; set; }
    public int UsageCount { get; set; }
}
