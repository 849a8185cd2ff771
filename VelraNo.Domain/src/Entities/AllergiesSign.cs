/*
 * An entity for a named allergy sign, with a required title of up to 200 characters, linked to
 * patient allergies.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class AllergiesSign : BaseEntity
{
    [MaxLength(200)]
    [Required]
    public string Title { get; set; }

    public virtual ICollection<PatientAllergy> PatientAllergies { get; set; }
}
