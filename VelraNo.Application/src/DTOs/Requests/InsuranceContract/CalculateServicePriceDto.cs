/*
 * Carries tariff ids, discounts and per-service insurance shares for a price calculation. Validate
 * yields an error for an empty or null service list, and for any service that sets both an
 * insurance percent and a fixed amount.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceContract
{
    public class CalculateServicePriceDto : IValidatableObject
    {
        public int MainCenterTariffId { get; set; }
        public int? WithoutInsuranceCenterTariffId { get; set; }
        public int? DiffCenterTariffId { get; set; }
        /// <summary>
        /// Excluded from Newtonsoft JSON, so a request body cannot set it, and Validate does not
        /// read it.
        /// </summary>
        [JsonIgnore]
        public bool DoNotValidate { get; set; } 

        /// <summary>
        /// تخفیف به صورت درصد
        /// </summary>
        [Range(0, 100)]
        public int? DiscountPercent { get; set; }

        /// <summary>
        /// تخفیف به صورت مبلغ ثابت
        /// </summary>
        [Range(0, int.MaxValue)]
        public long? DiscountAmount { get; set; }

        /// <summary>
        /// تخفیف به صورت درصد برای بیمه
        /// </summary>
        [Range(0, 100)]
        public int DiscountPercentForInsurance { get; set; }
        public List<CalcServiceDto> Services { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (Services?.Any() != true)
                yield return new ValidationResult("لیست خدمات نمی تواند خالی باشد");
            if (Services?.Any(x => x.InsurancePercent > 0 && x.InsuranceFixedAmount > 0) == true)
                yield return new ValidationResult("ارسال مبلغ ثابت و درصد بیمه بصورت همزمان مجاز نمی باشد");
        }

        /// <summary>
        /// Positional record in which each service carries its own insurance share, ceiling and
        /// rounding offset.
        /// </summary>
        public record CalcServiceDto(int ServiceDetailId, float InsurancePercent, long InsuranceFixedAmount, long InsurancePaymentCeiling,long RoundingOffset);
    }
}
