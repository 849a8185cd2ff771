using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy
{
    /// <summary>
    /// Subsidy under an insurance fund, given as a percent from 0 to 100 or as SubsidyAmount. Both
    /// are optional.
    /// </summary>
    public class AddInsuranceFundsSubsidyDto
    {
        /// <summary>
        /// عنوان یارانه ای
        /// </summary>
        [MaxLength(200)]
        public string Name { get; set; }

        /// <summary>
        /// آیدی صندوق بیمه
        /// </summary>
        public int InsuranceFundsId { get; set; }

        /// <summary>
        /// درصد یارانه
        /// </summary>
        [Range(0, 100)]
        public int? SubsidyPercent { get; set; }
        public int? SubsidyAmount { get; set; }
    }
}
