/*
 * One payment toward a DoctorFee: an amount, a pay date, a payment type and a bank id, which has
 * no navigation in this class.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorFeePayment : BaseEntity
{
    public int PaymentTypeId { get; set; } 
    public int DoctorFeeId { get; set; } 
    public int BankId { get; set; } 
    public long Amount { get; set; } 
    public DateTime PayDate { get; set; } 
    public DoctorFee DoctorFee { get; set; }
    public PaymentType PaymentType { get; set; } 
}
