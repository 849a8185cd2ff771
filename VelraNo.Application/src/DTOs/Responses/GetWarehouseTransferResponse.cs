/*
 * Carries one warehouse transfer with ids only; GetWarehouseTransferByIdResponse adds the
 * warehouse titles, user names and materials.
 */
namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// The WarehouseTransfer's own columns, matched by name.
/// </summary>
public class GetWarehouseTransferResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int SourceWareHouseId { get; set; }
    public int DestinationWareHouseId { get; set; }
    public int TransfereeUserId { get; set; }
    public int DeliveryUserId { get; set; }
    /// <summary>
    /// A single decimal total for the whole transfer, not split per material.
    /// </summary>
    public decimal Count { get; set; }
    public int? AccountDocumentId { get; set; }
    public DateTime TransferDate { get; set; }
}
