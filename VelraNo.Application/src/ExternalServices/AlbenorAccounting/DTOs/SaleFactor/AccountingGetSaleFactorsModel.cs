/*
 * Reads sale invoice rows from the accounting server. The request gathers many filters: clinic,
 * office, department, material, customer and center ids, and confirmation, removal and editability
 * flags. It also takes order and invoice dates as strings, paging, a sort, a status and search
 * text. Each response row gives a material's title, codes, movement kind, date and count.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialAccountItem;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingGetSaleFactorsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int DepartmentId { get; set; }
        public int MaterialId { get; set; }
        public int CustomId { get; set; }
        public string DebtMoreThan { get; set; }
        public string From { get; set; }
        public string UpTo { get; set; }
        /// <summary>
        /// A bearer token field separate from the inherited AccessToken.
        /// </summary>
        public string BearerToken { get; set; }
        public int CenterId { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// Nullable, unlike the other boolean filters, so it can be left unset.
        /// </summary>
        public bool? IsConfirmed { get; set; }
        public bool IsEditable { get; set; }
        public bool IsRemoved { get; set; }
        public string NeedCheck { get; set; }
        public string OrderFromDate { get; set; }
        public string OrderToDate { get; set; }
        /// <summary>
        /// Page, PageIndex and PageSize all appear together here.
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
        /// <summary>The invoice whose rows are asked for; 0 for every invoice.</summary>
        public long InvoiceNumber { get; set; }
    }

    /// <summary>
    /// A material row of a sale invoice: what was sold, how many and in which movement.
    /// </summary>
    public record Response
    {
        public string MaterialTitle { get; set; }
        public string MaterialGroupCode { get; set; }
        public string MaterialCode { get; set; }
        public string MaterialCustomCode { get; set; }
        public MaterialTransferType Mod { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// A double, matching Qty on AccountingAddSaleFactorModel.Row.
        /// </summary>
        public double Count { get; set; }
    }
}
