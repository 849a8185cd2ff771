/*
 * Assigns a Code of up to 40 characters to one material for one insurance, so the same material
 * can carry a different code per insurer.
 */
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.AccountingObjects;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities
{
    public class MaterialCustomCode : BaseCenterEntity
    {
        public int MaterialId { get; set; }
        public int InsuranceId { get; set; }

        [MaxLength(40)]
        public string Code { get; set; }

        public Material Material { get; set; }
        public Insurance Insurance { get; set; }
    }
}
