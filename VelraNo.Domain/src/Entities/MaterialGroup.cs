/*
 * Groups materials under a required Title of up to 200 characters.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class MaterialGroup : BaseEntity
    {
        [MaxLength(200), Required]
        public string Title { get; set; }
        public ICollection<Material> Materials { get; set; }
    }
}
