namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

/// <summary>
/// Sends sale invoices to the tax system through the accounting API. The field names of the
/// header, body and payment rows are the tax system's own (indatim: issue time in Unix ms, tins:
/// the seller's economy code, tbill: the payable amount ...).
/// </summary>
public record AccountingCreateTaxInvoiceModel
{
    /// <summary>
    /// All invoices go in one request.
    /// </summary>
    public record Request(List<InvoiceDto> Invoices) : BaseAlbenorAccountingRequest;

    public record Response
    {
    }

    public class InvoiceDto
    {
        public InvoiceHeaderDto Header { get; set; }
        public List<InvoiceBodyDto> Body { get; set; } = [];
        public List<PaymentDto> Payments { get; set; } = [];
    }

    public class InvoiceHeaderDto
    {
        public long indatim { get; set; }
        public int inty { get; set; }
        public int inp { get; set; }
        public int ins { get; set; }
        public string tins { get; set; }
        public long tprdis { get; set; }
        public long tadis { get; set; }
        public long tvam { get; set; }
        public long todam { get; set; }
        public long tbill { get; set; }
    }

    /// <summary>
    /// One service line of an invoice.
    /// </summary>
    public class InvoiceBodyDto
    {
        public string sstid { get; set; }
        public string sstt { get; set; }
        public decimal am { get; set; }
        public long fee { get; set; }
        public long prdis { get; set; }
        public long dis { get; set; }
        public long adis { get; set; }
        public decimal vra { get; set; }
        public long vam { get; set; }
    }

    /// <summary>
    /// One payment of an invoice.
    /// </summary>
    public class PaymentDto
    {
        public string iinn { get; set; }
        public string acn { get; set; }
        public string trmn { get; set; }
        public string trn { get; set; }
        public string pcn { get; set; }
        public string pid { get; set; }
        public string vatpid { get; set; }
        public string vatbid { get; set; }
        public long pdt { get; set; }
        public int pmt { get; set; }
        public long pv { get; set; }
    }
}
