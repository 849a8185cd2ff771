/*
 * Service price tariff for an office or clinic, valid from StartDate to EndDate. Insurance
 * contracts link to it as their main, without-insurance or difference tariff, and supplementary
 * contracts link to it too.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities.CenterService;

public class CenterTariff : BaseCenterEntity
{
    [MaxLength(120), Required] public string Title { get; set; }
    public CenterTariffType CenterTariffType { get; set; }
    public string Description { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public ICollection<CenterTariffService> Services { get; set; } = new List<CenterTariffService>();
    public ICollection<InsuranceContract> MainInsuranceContracts { get; set; }
    public ICollection<InsuranceContract> WithoutInsuranceContracts { get; set; }
    public ICollection<InsuranceContract> DiffInsuranceContracts { get; set; }
    public ICollection<SupplementaryInsuranceContract> SupplementaryInsuranceContracts { get; set; }

    /// <summary>
    /// Compares dates only, so a tariff ending today counts as expired from tomorrow. IsActive is
    /// stored separately and is not derived from this.
    /// </summary>
    public bool IsExpired => DateTime.Now.Date > EndDate.Date;
    public bool IsActive { get; set; }
}
