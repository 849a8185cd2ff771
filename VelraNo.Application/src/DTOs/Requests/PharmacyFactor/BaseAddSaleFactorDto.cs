using VelraNo.Application.DTOs.Requests.Factor;

namespace VelraNo.Application.DTOs.Requests.PharmacyFactor;

/// <summary>
/// A sale of a pharmacy or a treatment center as it is posted to the accounting server; as a
/// refund it names the earlier invoice by FactorCode.
/// </summary>
public class BaseAddSaleFactorDto
{
    public string FactorSetting { get; set; }
    public string FactorCode { get; set; }
    public string InvoiceCode { get; set; }
    public DateTime CreateDatePersian { get; set; }
    public string AccountCode { get; set; }
    public string AccountTypes { get; set; }
    public long Dscnt { get; set; }
    public long TotalDscnt { get; set; }
    public long DscntPrice { get; set; }
    public decimal Vat { get; set; }
    public string ReceiverPerson { get; set; }
    public string DonatorPerson { get; set; }
    public List<AddSaleFactorRowDto> Rows { get; set; } = [];
}
