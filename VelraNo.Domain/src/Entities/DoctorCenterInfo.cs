/*
 * Per-center employment details for a doctor: optional employment type, insurance number and
 * personnel number, each at most 150 characters.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorCenterInfo : BaseCenterEntity
{
    public int DoctorId { get; set; } 
    
    [MaxLength(150)]
    public string? EmploymentType { get; set; }   
    
    [MaxLength(150)]
    public string? InsuranceNumber { get; set; }
    
    [MaxLength(150)]
    public string? PersonnelNumber { get; set; }
    
    public Doctor Doctor { get; set; }  
}
