/*
 * List row for pharmacy factors. Unlike the by-id form, it adds the insurance name and supplement
 * title, the accounting document id and the creation date. It carries no lines, payments,
 * warehouse or booklet data.
 */
namespace VelraNo.Application.DTOs.Requests.Pharmacy;

/// <summary>
/// A pharmacy factor in the list: who it was sold to, on whose prescription, the insurances and
/// the amounts.
/// </summary>
public class GetPharmacyFactorDto
{
    public int Id { get; set; }
    public int? CustomId { get; set; }
    public DateTime SaleDate { get; set; }
    public string Description { get; set; }
    public int? PatientId { get; set; }
    public string PatientFullName { get; set; }
    public int? PharmacyDoctorId { get; set; }
    public string PharmacyDoctorFullName { get; set; }
    public int? InsuranceId { get; set; }
    public string InsuranceName { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public string SupplementInsuranceTitle { get; set; }
    public DateTime? PrescriptionDate { get; set; }
    public long FactorSum { get; set; }
    public long Discount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public long Payable { get; set; }
    public long Paid { get; set; }
    public long Balance { get; set; }
    /// <summary>
    /// Nullable, so a factor with no accounting document carries null here.
    /// </summary>
    public int? AccountDocumentId { get; set; }
    /// <summary>
    /// CreateDate is a separate field from SaleDate.
    /// </summary>
    public DateTime CreateDate { get; set; }
}
