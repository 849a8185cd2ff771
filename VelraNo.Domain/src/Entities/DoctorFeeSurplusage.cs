/*
 * One itemized surplus entry on a DoctorFee, with an amount, a description and a SurplusageId
 * lacking a navigation here.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorFeeSurplusage : BaseEntity
{
    public int DoctorFeeId { get; set; } 
    public long Amount { get; set; } 
    public string Description { get; set; } 
    public int SurplusageId { get; set; } 
    public DoctorFee DoctorFee { get; set; }
}
