/*
 * Self-referencing tree of diseases: ParentId points to the parent row, Child lists the children,
 * and PatientDiseases joins diseases to patients.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class Disease : BaseEntity
{
    [MaxLength(300)]
    [Required]
    public string Name { get; set; }   

    [MaxLength(500)]
    public string? Description { get; set; }
    
    /// <summary>
    /// This is null for a root disease.
    /// </summary>
    public int? ParentId { get; set; }
    
    public Disease? Parent { get; set; }
    public virtual ICollection<PatientDisease> PatientDiseases { get; set; } // چند به چند
    public virtual ICollection<Disease>? Child { get; set; }
}
