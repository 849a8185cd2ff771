using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Domain.Entities.SalePrescriptionFactors;

/// <summary>
/// A sale factor's line of a prescription, with the accounting person the reception queue charged.
/// </summary>
public class SalePrescriptionFactorDetail : BaseCenterEntity
{
    public int SaleFactorId { get; set; }
    public SaleFactor SaleFactor { get; set; }
    public int? ReceptionQueueAccountingPersonId { get; set; }
    public ReceptionQueueAccountingPerson? ReceptionQueueAccountingPerson { get; set; }
}
