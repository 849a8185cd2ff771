/*
 * Plain data with no behaviour: the factor's header fields and totals sit at the top level, and
 * the nested Detail and Payment types are used only through the two lists. Nothing here fills,
 * validates or totals the values, so the header amounts and the per-line amounts are not kept in
 * step by this class.
 */
namespace VelraNo.Application.DTOs.Requests.Pharmacy;

/// <summary>
/// A pharmacy factor with its prescription and booklet, its lines (the material sold under an
/// insurance amount) and its payments.
/// </summary>
public class GetPharmacyFactorByIdDto
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public DateTime SaleDate { get; set; }
    public string Description { get; set; }
    public int WareHouseId { get; set; }
    public int? PatientId { get; set; }
    public string PatientFullName { get; set; }
    public int? PharmacyDoctorId { get; set; }
    public string PharmacyDoctorFullName { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public DateTime? PrescriptionDate { get; set; }
    public DateTime? PrescriptionValidityDate { get; set; }
    public DateTime? PrescriptionDeliveredDate { get; set; }
    public DateTime? BookletValidityDate { get; set; }
    public string BookletSerialNumber { get; set; }
    public int? BookletPageNumber { get; set; }
    public long TechnicalAmount { get; set; }
    public long FactorSum { get; set; }
    public long Discount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public long Payable { get; set; }
    public long Paid { get; set; }
    public long Balance { get; set; }
    /// <summary>
    /// The factor-level Discount and share amounts sit beside the per-line ones in Detail, and this
    /// class does not derive one from the other.
    /// </summary>
    public List<Detail> SaleFactorDetails { get; set; }
    public List<Payment> Payments { get; set; }

    /// <summary>
    /// Referred to from outside as GetPharmacyFactorByIdDto.Detail; it names both the material and
    /// the MaterialInsuranceAmount row the line was sold under.
    /// </summary>
    public class Detail
    {
        public int Id { get; set; }
        public int MaterialInsuranceAmountId { get; set; }
        public int MaterialId { get; set; }
        public string MaterialName { get; set; }
        public long UnitPrice { get; set; }
        /// <summary>
        /// Count is decimal, so a line may hold a fractional quantity such as 0.5, while UnitPrice
        /// and the amounts stay whole long values.
        /// </summary>
        public decimal Count { get; set; }
        public long Discount { get; set; }
        public long InsuranceShareAmount { get; set; }
        public long SupplementInsuranceShareAmount { get; set; }
        public long UserShareAmount { get; set; }
    }

    /// <summary>
    /// One payment toward the factor, naming the bank by both id and name.
    /// </summary>
    public class Payment
    {
        public int Id { get; set; }
        public int BankId { get; set; }
        public string BankName { get; set; }
        public int Amount { get; set; }
    }
}
