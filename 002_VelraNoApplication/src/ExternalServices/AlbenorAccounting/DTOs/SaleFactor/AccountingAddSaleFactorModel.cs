namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingAddSaleFactorModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Title { get; set; }
        public string TitleCode { get; set; }
        public string Rows { get; set; }
        public string MaterialGroupTitle { get; set; }
        public string ExactlyReceiverPersonName { get; set; }
        public string ExactlyDonatorPersonName { get; set; }
        public string ToWarehouseTitle { get; set; }
        public string InvoiceCode { get; set; }
        public DateTime InvoiceDate { get; set; }
        public string AccountCodeDetail { get; set; }
        public string AccountTpes { get; set; }
        public string Dscnt { get; set; }
        public string TotalDscnt { get; set; }
        public long DscntPrice { get; set; }
        public decimal? Vat { get; set; }
    }

    public record Response
    {
        public string ErrorMassage { get; set; }
    }
}
