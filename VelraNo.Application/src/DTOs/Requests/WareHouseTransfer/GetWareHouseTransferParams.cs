/*
 * Paged transfer filter within a department: an optional date range, source and destination
 * warehouses, delivering and receiving users, and a sort field and direction. The date range
 * appears twice, as nullable DateTime From and UpTo and as string FromDate and ToDate.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.WareHouseTransfer;

public class GetWareHouseTransferParams
{
    public int DepartmentId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? DestinationWareHouseId { get; set; }
    public int? SourceWareHouseId { get; set; }
    public int? TransfereeUserId { get; set; }
    public int? DeliveryUserId { get; set; }
    public Order_By? OrderBy { get; set; }
    public Order_Type? OrderType { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
    public string? FromDate { get; set; }
    public string? ToDate { get; set; }
}
