/*
 * Defines an insurance with a name, an optional company id, a required center code and a comment.
 * It also holds the collections that point to it: patients, receptions, prescribed drugs and
 * laboratory items, contracts, funds, accounting objects, sale factors, material amounts and
 * custom codes.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Entities;

public class Insurance : BaseEntity
{
    /// <summary>
    /// Name is capped at 100 characters but is not marked Required.
    /// </summary>
    [MaxLength(100)]
    public string Name { get; set; }
    public int? CompanyId { get; set; }
    /// <summary>
    /// With Required, validation rejects a null, empty or whitespace-only center code, and
    /// MaxLength rejects one longer than 200 characters.
    /// </summary>
    [Required]
    [MaxLength(200)]
    public string CenterCode { get; set; }
    public string? Comment { get; set; }

    /// <summary>
    /// None of these collections is initialized here, so each may be null.
    /// </summary>
    public virtual ICollection<MaterialInsuranceAmount>? MaterialInsuranceAmounts { get; set; }
    public virtual ICollection<Patient>? Patients { get; set; }
    public virtual ICollection<Reception>? Receptions { get; set; }
    public virtual ICollection<PrescribedDrug>? PrescribedDrugs { get; set; }
    public virtual ICollection<PrescribedLaboratory>? PrescribedLaboratory { get; set; }
    public virtual ICollection<InsuranceContract>? InsuranceContracts { get; set; }
    public ICollection<DoctorNotAllowedCenterService>? DoctorNotAllowedCenterServices { get; set; }
    public ICollection<InsuranceFunds>? InsuranceFunds { get; set; }
    public ICollection<AccountingObject>? AccountingObjects { get; set; }
    public ICollection<SaleFactor>? SaleFactors { get; set; }
    public ICollection<MaterialCustomCode>? MaterialCustomCodes { get; set; }
}
