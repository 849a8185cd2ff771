/*
 * Sends a sale invoice to the accounting server. The request carries header titles, party and
 * warehouse names, and the invoice code and date as strings. It also carries invoice-level
 * discount totals, a VAT value and a list of material movement rows. The server answers with an
 * error message and the rows it recorded, using the same Row record in both directions.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialAccountItem;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingAddSaleFactorModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Title { get; set; }
        public string TitleCode { get; set; }
        public List<Row> Rows { get; set; } = [];
        public string MaterialGroupTitle { get; set; }
        public string ExactlyReceiverPersonName { get; set; }
        public string ExactlyDonatorPersonName { get; set; }
        public string ToWarehouseTitle { get; set; }
        public string InvoiceCode { get; set; }
        /// <summary>
        /// The invoice date is a string, so its format is whatever the caller writes; no DateTime
        /// conversion happens here.
        /// </summary>
        public string InvoiceDate { get; set; }
        public string AccountCodeDetail { get; set; }
        public string AccountTpes { get; set; }
        /// <summary>
        /// The invoice-level discount fields are longs and Vat is a nullable decimal, unlike the
        /// int columns of each Row.
        /// </summary>
        public long Dscnt { get; set; }
        public long TotalDscnt { get; set; }
        public long DscntPrice { get; set; }
        public decimal? Vat { get; set; }
    }

    public record Response
    {
        public string ErrorMassage { get; set; }
        /// <summary>The rows the server recorded, with the serial it gave each.</summary>
        public List<Row> Rows { get; set; } = [];
    }

    /// <summary>
    /// One material movement row of the invoice; the server answers with the same rows and their
    /// serials.
    /// </summary>
    public record Row
    {
        /// <summary>
        /// Marks the row as one of the four MaterialTransferType kinds.
        /// </summary>
        public MaterialTransferType Mod { get; set; }
        public string MaterialTitle { get; set; }
        public string MaterialCustomCode { get; set; }
        public string Serial { get; set; }
        /// <summary>
        /// Quantity and price are doubles, while the discount, VAT and total columns below are
        /// whole ints.
        /// </summary>
        public double Qty { get; set; }
        public double Price { get; set; }
        public int Dscnt { get; set; }
        public int TotalDscnt { get; set; }
        public int DscntPrice { get; set; }
        public int Vat { get; set; }
        public int TotalPrice { get; set; }
        public DateTime DateTime { get; set; }
    }
}
