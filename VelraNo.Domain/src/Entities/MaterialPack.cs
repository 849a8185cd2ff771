/*
 * Defines a named pack of materials. Each MaterialPackMaterial row links the pack to one
 * MaterialInsuranceAmount and says how much of it the pack holds.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class MaterialPack : BaseCenterEntity
    {
        [Required, MaxLength(250)]
        public string Name { get; set; }

        public List<MaterialPackMaterial> Materials { get; set; }
    }

    public class MaterialPackMaterial: BaseEntity
    {
        public int MaterialInsuranceAmountId { get; set; }

        public int MaterialPackId { get; set; }
        public MaterialPack MaterialPack { get; set; }

        /// <summary>
        /// Count is a decimal, so fractional quantities such as 0.5 are allowed.
        /// </summary>
        public decimal Count { get; set; }

        public MaterialInsuranceAmount MaterialInsuranceAmount { get; set; }
    }
}
