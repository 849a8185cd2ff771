/*
 * A booklet insurance type with a required title of up to 200 characters and a comment, which many
 * receptions can point to.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class BookLetInsuranceType : BaseEntity
{
    [MaxLength(200)][Required] public string Title { get; set; }
    [MaxLength(300)] public string Comment { get; set; }
    public virtual ICollection<Reception> Receptions { get; set; }

}
