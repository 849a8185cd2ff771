namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// The WarehouseTransfer's own columns, matched by name, the titles of its warehouses, the names of
/// its users and the materials it moved.
/// </summary>
public class GetWarehouseTransferByIdResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int SourceWareHouseId { get; set; }
    public int DestinationWareHouseId { get; set; }
    public int TransfereeUserId { get; set; }
    public int DeliveryUserId { get; set; }
    public decimal Count { get; set; }
    public int? AccountDocumentId { get; set; }
    public DateTime TransferDate { get; set; }
    public string SourceWarehouseTitle { get; set; }
    public string DestinationWareHouseTitle { get; set; }
    public string TransfereeUserName { get; set; }
    public string DeliveryUserName { get; set; }
    public List<MaterialItem> Materials { get; set; }

    /// <summary>
    /// One material of the transfer and its count.
    /// </summary>
    public class MaterialItem
    {
        public int MaterialId { get; set; }
        public string MaterialName { get; set; }
        public decimal Count { get; set; }
    }
}
