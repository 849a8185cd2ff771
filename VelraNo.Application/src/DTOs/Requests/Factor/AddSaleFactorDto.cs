/*
 * A sale factor with two line lists: SaleFactorDetails, one per material insurance amount sold
 * with its price split, and Rows, material rows in the shape the accounting server takes. Beside
 * them sit the payments, the party ids for patient, doctor, assistant, secretary and accounting
 * person, the insurance ids and share amounts, and the totals.
 */
using VelraNo.Application.DTOs.Requests.DoctorFee;
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class AddSaleFactorDto
{
    public bool WithoutInsurance { get; set; }
    public int WareHouseId { get; set; }
    public long Paid { get; set; }
    public long Payable { get; set; }
    public int? ReceptionId { get; set; }
    /// <summary>
    /// SaleFactorDetails, Rows and Payments start as empty lists, so they are empty rather than
    /// null unless a caller sets them otherwise.
    /// </summary>
    public List<SaleFactorDetailDto> SaleFactorDetails { get; set; } = [];
    public string TitleCode { get; set; }
    public string Title { get; set; }
    public List<AddSaleFactorRowDto> Rows { get; set; } = [];
    public string MaterialGroupTitle { get; set; }
    public string InvoiceCode { get; set; }
    public string ToWarehouseTitle { get; set; }
    public DateTime? CreateDatePersian { get; set; }
    public string AccountCode { get; set; }
    public string AccountTypes { get; set; }
    /// <summary>
    /// Dscnt, TotalDscnt and DscntPrice are distinct properties from the separate Discount field
    /// further down.
    /// </summary>
    public long Dscnt { get; set; }
    public long TotalDscnt { get; set; }
    public long DscntPrice { get; set; }
    public decimal? Vat { get; set; }
    public string ExactlyReceiverPersonName { get; set; }
    public string ExactlyDonatorPersonName { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public List<FactorPayments> Payments { get; set; } = [];
    public long Discount { get; set; }
    public int? AccountingPersonId { get; set; }
    public int? DoctorId { get; set; }
    public int? AssistantId { get; set; }
    public int? SecretaryId { get; set; }
    public int? PatientId { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public decimal FactorSum { get; set; }
    public string Description { get; set; }
    public DateTime? SaleDate { get; set; }
    public long TechnicalAmount { get; set; }
    public int UserId { get; set; }
}
