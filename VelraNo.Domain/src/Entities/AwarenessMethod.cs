/*
 * A per-center title of at most 100 characters, required, which many patients can share.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class AwarenessMethod : BaseCenterEntity
{
    [Required]
    [MaxLength(100)]
    public string Title { get; set; }
    public ICollection<Patient> Patients { get; set; }


}
