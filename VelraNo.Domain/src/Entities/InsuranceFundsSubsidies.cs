/*
 * Defines a named subsidy under one insurance fund, given as a percent, an amount, or both.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace VelraNo.Domain.Entities
{
	public class InsuranceFundsSubsidies : BaseEntity
    {
        [Required, MaxLength(100)]
        public string Name { get; set; }
        [ForeignKey("InsuranceFunds")]
        public int InsuranceFundsId { get; set; }
        /// <summary>
        /// Validation rejects values outside 0 to 100 but lets null through. SubsidyAmount has no
        /// such bound, and nothing here requires either field to be set.
        /// </summary>
        [Range(0, 100)]
        public int? SubsidyPercent { get; set; }
        public int? SubsidyAmount { get; set; }

        public InsuranceFunds InsuranceFunds { get; set; }
    }
}
