/*
 * One itemized deduction on a DoctorFee, with an amount, a description and a DeductionId that has
 * no navigation here.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorFeeDeduction : BaseEntity
{
    public int DoctorFeeId { get; set; } 
    public long Amount { get; set; } 
    public string Description { get; set; } 
    public int DeductionId { get; set; } 
    public DoctorFee DoctorFee { get; set; }
}
