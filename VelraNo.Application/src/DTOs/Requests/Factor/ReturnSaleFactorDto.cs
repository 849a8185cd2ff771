namespace VelraNo.Application.DTOs.Requests.Factor;

/// <summary>
/// The return of an earlier sale invoice (by its number on the accounting server).
/// </summary>
public class ReturnSaleFactorDto
{
    public long InvoiceNumber { get; set; }
    public string Title { get; set; }
    public string TitleCode { get; set; }
    public string AccountCode { get; set; }
    public string AccountTypes { get; set; }
    public long Dscnt { get; set; }
    public long TotalDscnt { get; set; }
    public long DscntPrice { get; set; }
    public decimal Vat { get; set; }
    public string ExactlyReceiverPersonName { get; set; }
    public string ExactlyDonatorPersonName { get; set; }
    public DateTime CreateDatePersian { get; set; }
    public List<AddReturnSaleFactorRowDto> Rows { get; set; } = [];
}
