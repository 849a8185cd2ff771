namespace VelraNo.Application.DTOs.Responses.WareHouseRelease;

/// <summary>
/// A release from a warehouse in the list: who released it, to whom, its cost and its document.
/// </summary>
public class GetWareHouseReleaseResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public int WareHouseId { get; set; }
    public string? WarehouseTitle { get; set; }
    public int ReleaserId { get; set; }
    public string? ReleaserFirstName { get; set; }
    public string? ReleaserLastName { get; set; }
    public int? ReceiverId { get; set; }
    public string? ReceiverFirstName { get; set; }
    public string? ReceiverLastName { get; set; }
    public int? AccountingObjectReceiverId { get; set; }
    public int? AccountDocumentId { get; set; }
    public int? WarehouseRotationId { get; set; }
    public decimal? TotalAmount { get; set; }
}
