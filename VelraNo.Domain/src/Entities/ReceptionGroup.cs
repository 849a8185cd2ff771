/*
 * A named grouping of receptions within a center, with optional color and icon. Name is required
 * and capped at 50 characters, and members point back through Reception.GroupId.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class ReceptionGroup : BaseCenterEntity
{
    [Required]
    [MaxLength(50)]
    public string Name { get; set; }

    [MaxLength(100)]
    public string Color { get; set; }
    [MaxLength(500)]
    public string Icon { get; set; }

    public ICollection<Reception> Receptions { get; set; }
}
