namespace VelraNo.Application.DTOs.Requests.DoneService;

/// <summary>
/// One test's result in a lab result update.
/// </summary>
public class UpdateDoneServiceResultItemDto
{
    public int DoneServiceId { get; set; }
    public decimal? NumericResult { get; set; }
    public string ResultText { get; set; }
}
