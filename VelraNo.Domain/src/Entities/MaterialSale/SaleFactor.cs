/*
 * Records one material sale from a warehouse. It holds the buyer, given by one of several nullable
 * person keys, and stored totals split between insurance, supplementary insurance and the payer.
 * It also holds prescription, booklet and pharmacy fields, and links to detail lines, warehouse
 * transactions and payments. Every amount is a stored whole number set elsewhere. The only logic
 * is GetPersonName, which needs the matching navigation loaded to return a name.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities.MaterialSale;

public class SaleFactor : BaseCenterEntity
{
    // اشخاص از جداول دیگر
    public int? AccountingPersonId { get; set; }

    public int? PatientId { get; set; }

    public int? DoctorId { get; set; }

    public int? SecretaryId { get; set; }

    public int? AssistantId { get; set; }

    /// <summary>
    /// All money fields here are long, so amounts are whole numbers with no fractional part.
    /// </summary>
    public long TechnicalAmount { get; set; }

    [MaxLength(300)]
    public string? Description { get; set; }

    // جمع دریافت و پرداخت
    public long FactorSum { get; set; }
    /// <summary>
    /// Payable, Discount, Paid and Balance are stored independently; no code in this class keeps
    /// them consistent with FactorSum.
    /// </summary>
    public long Payable { get; set; }

    public long Discount { get; set; }
    public long Paid { get; set; }

    /// <summary>
    /// The insurer, supplementary-insurer and payer shares are stored separately from FactorSum and
    /// are not summed here.
    /// </summary>
    public long SupplementInsuranceShareAmount { get; set; }
    public long InsuranceShareAmount { get; set; }
    public long UserShareAmount { get; set; }
    public long Balance { get; set; }

    /// <summary>
    /// Defaults to DateTime.Now, local time when the object is constructed; a row loaded from the
    /// database overwrites it with the stored date.
    /// </summary>
    public DateTime SaleDate { get; set; } = DateTime.Now;

    public int WareHouseId { get; set; }

    public bool AccountDocumentAdded { get; set; }
    public int? CustomId { get; set; }

    public int? AccountDocumentId { get; set; }

    /// <summary>
    /// ForeignKey pairs this nullable key with the Insurance navigation, and SupplementInsuranceId
    /// with SupplementInsurance in the same way.
    /// </summary>
    [ForeignKey(nameof(Insurance))]
    public int? InsuranceId { get; set; }

    [ForeignKey(nameof(SupplementInsurance))]
    public int? SupplementInsuranceId { get; set; }

    public DateTime? PrescriptionDate { get; set; }
    public DateTime? PrescriptionValidityDate { get; set; }
    public DateTime? PrescriptionDeliveredDate { get; set; }

    [MaxLength(100)]
    public DateTime? BookletValidityDate { get; set; }

    [MaxLength(100)]
    public string? BookletSerialNumber { get; set; }
    public int? BookletPageNumber { get; set; }

    public int? PharmacyDoctorId { get; set; }
    public bool Pharmacy { get; set; }

    /// <summary>
    /// Who bought: a patient (PatientId), a doctor (DoctorId) or others.
    /// </summary>
    public SaleCustomerType CustomerType { get; set; }
    /// <summary>
    /// A SaleFactorStatusEnum value.
    /// </summary>
    public int SaleFactorStatusId { get; set; }
    /// <summary>
    /// What is still owed of the payer's and of the insurer's share.
    /// </summary>
    public long OwnerShareBalance { get; set; }
    public long InsurerShareBalance { get; set; }
    public int? SalePrescriptionFactorId { get; set; }
    public SalePrescriptionFactors.SalePrescriptionFactor? SalePrescriptionFactor { get; set; }

    public Patient? Patient { get; set; }
    public User? Secretary { get; set; }
    public User? Assistant { get; set; }
    public Doctor? Doctor { get; set; }
    public Doctor? PharmacyDoctor { get; set; }
    public Insurance? Insurance { get; set; }
    public SupplementaryInsurances.SupplementaryInsurance? SupplementInsurance { get; set; }
    public Warehouse? Warehouse { get; set; }
    public virtual ICollection<SaleFactorDetail> SaleFactorDetails { get; set; }
    public ICollection<WarehouseTransaction> WareHouseTransactions { get; set; }
    public ICollection<SaleFactorPayment> Payments { get; set; }

    /// <summary>
    /// Returns the buyer's first and last name joined by a space. It tests DoctorId, then
    /// PatientId, then AssistantId, then the loaded Secretary, and the first match wins. For
    /// example, with DoctorId 5 and PatientId 8 both set but Doctor not loaded, the result is " ",
    /// not the patient's name.
    /// </summary>
    public string GetPersonName()
    {
        // The doctor branch also reads through Doctor.User, so both the Doctor and User
        // navigations must be loaded.
        if (this.DoctorId.HasValue)
        {
            return this.Doctor?.User?.FirstName + " " + this.Doctor?.User?.LastName;
        }
        else if (this.PatientId.HasValue)
        {
            // Navigation must be loaded; if Patient or its User is not loaded this yields a single
            // space, not a name.
            return this.Patient?.User?.FirstName + " " + this.Patient?.User?.LastName;

        }
        else if (this.AssistantId.HasValue)
        {
            // Assistant and Secretary are Users themselves, so their names are read directly
            // without a User hop.
            return this.Assistant?.FirstName + " " + this.Assistant?.LastName;
        }
        else if (this.Secretary != null)
        {
            return this.Secretary?.FirstName + " " + this.Secretary?.LastName;
        }

        // Reached when no person key is set and Secretary is not loaded; a factor with only
        // SecretaryId set also ends here.
        return string.Empty;
    }
}
