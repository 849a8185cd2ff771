using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A way of paying that a center defines by name, used on doctor fee payments.
/// </summary>
public class PaymentType : BaseCenterEntity
{
    [MaxLength(100)]
    public string Name { get; set; }
    public ICollection<DoctorFeePayment> DoctorFeePayments { get; set; }
}
