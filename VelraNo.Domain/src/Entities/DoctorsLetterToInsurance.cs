/*
 * Stores a patient's letter to an insurer: a required insurer name and reason, plus an optional
 * visit date and decimal cost.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class DoctorsLetterToInsurance : BaseEntity
{
    public int PatientId { get; set; }
    public DateTime? VisitDate { get; set; }
    public decimal? Cost { get; set; }
    
    [MaxLength(200)]
    [Required]
    public string InsuranceName { get; set;}
    [MaxLength(400)]
    [Required]
    public string Reason { get; set;}
    public virtual Patient Patient { get; set; }
}
