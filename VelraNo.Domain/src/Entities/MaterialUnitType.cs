/*
 * Defines unit types as a tree through ParentId, with an optional default conversion rate.
 * Materials reference a unit type through two separate relationships, kept in the Materials and
 * SubUnitMaterials collections.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities
{
    public class MaterialUnitType : BaseCenterEntity
    {
        [MaxLength(200), Required]
        public string Title { get; set; }
        [MaxLength(500)]
        public string Comment { get; set; }
        /// <summary>
        /// A null ParentId marks a top-level unit; Children holds the units that name this one as
        /// parent.
        /// </summary>
        public int? ParentId { get; set; }
        public decimal? DefaultConversionRate { get; set; }

        public MaterialUnitType Parent { get; set; }
        public ICollection<MaterialUnitType> Children { get; set; }
        public virtual ICollection<Material> Materials { get; set; }
        public virtual ICollection<Material> SubUnitMaterials { get; set; }
    }
}
