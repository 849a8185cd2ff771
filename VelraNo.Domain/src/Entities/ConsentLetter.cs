/*
 * Stores a consent letter for one patient: seven required text fields of at most 200 characters
 * each, a date, and a Patient reached through PatientId.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ConsentLetter : BaseEntity
{
    public int PatientId { get; set; }
    
    [Required]
    [MaxLength(200)]
    public string SatisfactionProviderName { get; set; }

    [Required]
    [MaxLength(200)]
    public string Resident { get; set; }
    
    [Required]
    [MaxLength(200)]
    public string InTheCaseOfSurgery { get; set; }
    
    [Required]
    [MaxLength(200)]
    public string BodyMemberName { get; set; }
    
    [Required]
    [MaxLength(200)]
    public string CutOffTheOrganFrom { get; set; }
    
    [Required]
    [MaxLength(200)]
    public string Witness1 { get; set; }
    
    [Required]
    [MaxLength(200)]
    public string Witness2 { get; set; }

    /// <summary>
    /// This is a non-nullable DateTime, so an unset letter gets default(DateTime) rather than null.
    /// </summary>
    public DateTime Date { get; set; }
    
    /// <summary>
    /// This is virtual, so EF Core can lazy-load it when lazy-loading proxies are enabled.
    /// </summary>
    public virtual Patient Patient { get; set; }
}
