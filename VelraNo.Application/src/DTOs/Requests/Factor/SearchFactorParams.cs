/*
 * Search and paging options for factor lists: date bounds, customer, confirmation and edit or
 * remove state, material, debt above an amount, free text, status and sort order.
 */
namespace VelraNo.Application.DTOs.Requests.Factor;

public class SearchFactorParams
{
    public string BearerToken { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int CustomerId { get; set; }
    public bool? IsConfirmed { get; set; }
    public bool IsEditable { get; set; }
    public bool IsRemoved { get; set; }
    public string NeedCheck { get; set; }
    public DateTime OrderFromDate { get; set; }
    public DateTime OrderToDate { get; set; }
    /// <summary>
    /// Page and PageIndex are both present, as are Sort and the OrderBy and OrderType pair, as
    /// separate fields.
    /// </summary>
    public int Page { get; set; }
    public int PageSize { get; set; }
    public string Sort { get; set; }
    public int PageIndex { get; set; }
    public string OnlyNotDeliveredOrders { get; set; }
    public string OnlyNotInvoicedOrders { get; set; }
    public int Status { get; set; }
    public string SearchText { get; set; }
    public bool HasCartexRequest { get; set; }
    public int? MaterialId { get; set; }
    public long? DebtMoreThan { get; set; }
    public Order_By? OrderBy { get; set; }
    public Order_Type? OrderType { get; set; }
}
