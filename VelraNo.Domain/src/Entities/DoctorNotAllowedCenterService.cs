/*
 * Center-scoped row marking one service detail as not allowed for a doctor under one insurance;
 * each row is one doctor, insurance and service triple.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorNotAllowedCenterService : BaseCenterEntity
{
    public int DoctorId { get; set; }
    public int InsuranceId { get; set; }
    public int ServiceDetailId { get; set; }
    
    public Doctor Doctor { get; set; }
    public Insurance Insurance { get; set; }
    public ServiceDetail ServiceDetail { get; set; }
}
