namespace VelraNo.Application.DTOs.Requests.AwarenessMethods;

/// <summary>
/// The AwarenessMethod's own columns, matched by name.
/// </summary>
public class GetAwarenessMethodSelectListResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Title { get; set; }
}
