namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// The number of receptions in one visit state (present or absent).
/// </summary>
public class GetReceptionResultReportResponseDto
{
    public string ResultState { get; set; }
    public int ReceptionStateCount { get; set; }
}
