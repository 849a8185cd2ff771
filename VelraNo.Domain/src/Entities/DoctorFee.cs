/*
 * Holds a doctor's fee record in a center, with paid, surplus and deduction totals stored as
 * longs. Payments, Surplusages and Deductions hold itemized rows that point back by DoctorFeeId.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorFee : BaseCenterEntity
{
    public int DoctorId { get; set; } 
    public long PaidAmount { get; set; } //میزان پرداخت شده
    public long SurplusageAmount { get; set; } //مازاد بدهی
    public long DeductionAmount { get; set; }
    [MaxLength(700)]
    public string? Description { get; set; } 
    /// <summary>
    /// The creator id is nullable, so a record may exist without a recorded creator.
    /// </summary>
    public int? CreatorId { get; set; } 
    public ICollection<DoctorFeePayment> Payments { get; set; } 
    public ICollection<DoctorFeeSurplusage> Surplusages { get; set; } 
    public ICollection<DoctorFeeDeduction> Deductions { get; set; } 
    public Doctor Doctor { get; set; }
    public ICollection<DoneServiceUserSettlement> DoneServiceUserSettlements { get; set; }
}
