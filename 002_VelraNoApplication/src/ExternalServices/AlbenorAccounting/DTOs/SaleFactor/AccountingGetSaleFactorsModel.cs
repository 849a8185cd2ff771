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
        public string BearerToken { get; set; }
        public int CenterId { get; set; }
        public int CustomerId { get; set; }
        public bool? IsConfirmed { get; set; }
        public bool IsEditable { get; set; }
        public bool IsRemoved { get; set; }
        public string NeedCheck { get; set; }
        public string OrderFromDate { get; set; }
        public string OrderToDate { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public string Sort { get; set; }
        public int PageIndex { get; set; }
        public string OnlyNotDeliveredOrders { get; set; }
        public string OnlyNotInvoicedOrders { get; set; }
        public int Status { get; set; }
        public string SearchText { get; set; }
        public bool HasCartexRequest { get; set; }
    }

    public record Response
    {
    }
}
