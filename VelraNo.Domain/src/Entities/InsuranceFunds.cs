/*
 * Defines a named fund under one Insurance and gathers the subsidies, center service details,
 * receptions and patients that point at it. The name is required and limited to 200 characters.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.CenterService;

namespace VelraNo.Domain.Entities
{
    public class InsuranceFunds : BaseEntity
    {
        [MaxLength(200), Required]
        public string Name { get; set; }
        public Insurance Insurance { get; set; }
        /// <summary>
        /// InsuranceId is a non-nullable int, so every fund must belong to exactly one Insurance.
        /// </summary>
        [ForeignKey("Insurance")]
        public int InsuranceId { get; set; }

        public ICollection<InsuranceFundsSubsidies> InsuranceFundsSubsidies { get; set; }
        public ICollection<CenterServiceDetail> CenterServiceDetails { get; set; }
        public ICollection<Reception> Receptions { get; set; }

        public virtual ICollection<Patient> Patients { get; set; }
    }
}
