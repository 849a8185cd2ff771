/*
 * A pharmacy sale invoice for one patient from one warehouse, holding item lines, payments,
 * prescription and booklet details, and the money split. The insurance ids, booklet fields and
 * SaleDate are optional.
 */
using VelraNo.Application.DTOs.Requests.Factor;

namespace VelraNo.Application.DTOs.Requests.Pharmacy;

public class CreatePharmacyFactorDto
{
    public int WareHouseId { get; set; }
    public string Description { get; set; }
    public int PatientId { get; set; }
    public DateTime? SaleDate { get; set; }
    public int? InsuranceId { get; set; }
    public long TechnicalAmount { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public List<FactorPayments> Payments { get; set; }
    public List<SaleFactorDetailDto> SaleFactorDetails { get; set; }
    public int PharmacyDoctorId { get; set; }
    public DateTime PrescriptionDate { get; set; }
    public int? BookletPageNumber { get; set; }
    public string? BookletSerialNumber { get; set; }
    public DateTime? BookletValidityDate { get; set; }
    public DateTime PrescriptionDeliveredDate { get; set; }
    public DateTime PrescriptionValidityDate { get; set; }
    /// <summary>
    /// Paid, Payable, Discount and the two share amounts are longs, while FactorSum is a decimal,
    /// so the sum can hold a fraction that the other amounts cannot.
    /// </summary>
    public long Paid { get; set; }
    public long Payable { get; set; }
    public long Discount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public decimal FactorSum { get; set; }
}
