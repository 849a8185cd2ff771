using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy
{
    /// <summary>
    /// Same fields as the add request plus Id; the owning fund id is sent again.
    /// </summary>
    public class UpdateInsuranceFundsSubsidyDto
    {
        /// <summary>
        /// آیدی یارانه ای
        /// </summary>
        public int Id { get; set; }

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
        /// <summary>
        /// Fixed subsidy amount, with no range limit, unlike SubsidyPercent.
        /// </summary>
        public int? SubsidyAmount { get; set; }
    }
}
