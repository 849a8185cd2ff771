using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.CenterService;

/// <summary>
/// One service price inside one tariff, with its K prices and costs.
/// </summary>
public class CenterTariffService : BaseEntity
{
    [ForeignKey(nameof(CenterTariff))]
    public int CenterTariffId { get; set; }
    [ForeignKey(nameof(ServiceDetail))]
    public int ServiceDetailId { get; set; }
    /// <summary>
    /// هزینه
    /// </summary>
    public long Price { get; set; }

    /// <summary>
    /// دستک فنی
    /// </summary>
    public long TechnicalKPrice { get; set; }

    /// <summary>
    /// دستک متخصص بیهوشی
    /// </summary>
    public long AnesthesiologistKPrice { get; set; }

    /// <summary>
    /// دستک حرفه ای
    /// </summary>
    public long ProfessionalKPrice { get; set; }

    /// <summary>
    /// دستک دندانپزشکی
    /// </summary>
    public long DentalKPrice { get; set; }

    /// <summary>
    /// 2100 کد خدمت فاقد دستک
    /// </summary>
    public bool NonKService { get; set; }

    /// <summary>
    /// فیلد نصب کننده تعرفه که تطبیق بین هر نصب کننده تعرفه با پژشک و خدمات قابل تشخیص باشد
    /// </summary>
    public Guid? UniqUpdateCenterTarrif { get; set; }

    /// <summary>
    /// Stored K cost amounts, held next to the K prices above.
    /// </summary>
    public long TechnicalKCost { get; set; }
    public long ProfessionalKCost { get; set; }
    public long AnesthesiologistKCost { get; set; }
    public long DentalKCost { get; set; }
    
    public CenterTariff CenterTariff { get; set; }
    public ServiceDetail ServiceDetail { get; set; }

}
