using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.SalePrescriptionFactors;

/// <summary>
/// The accounting person a reception queue charges, with the name it had in the accounting system.
/// </summary>
public class ReceptionQueueAccountingPerson : BaseEntity
{
    public int AccountingPersonId { get; set; }
    public string AccountingPersonName { get; set; }
}
