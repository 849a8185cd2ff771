/*
 * Carries a request to create an insurance contract and checks it as a whole through Validate, on
 * top of the per-property attributes. Validate yields one object-level ValidationResult for each
 * broken rule, so a single request can collect several errors at once. The rules tie ContractType
 * to which insurance ids and per-service insurance shares are allowed. They also keep the two
 * discount forms, and the two insurance share forms, mutually exclusive.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.InsuranceContract
{
    /// <summary>
    /// UpdateInsuranceContractDto inherits this class, so the same rules apply to updates.
    /// </summary>
    public class AddInsuranceContractDto : IValidatableObject
    {
        /// <summary>
        /// آیدی بیمه در صورت نبودن اختیاری می باشد
        /// </summary>
        public int? InsuranceId { get; set; }

        /// <summary>
        /// آیدی صندوق بیمه در صورت نبودن اختیاری می باشد
        /// </summary>
        public int? InsuranceFundId { get; set; }

        /// <summary>
        /// تاریخ شروع
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// تاریخ پایان
        /// </summary>
        public DateTime EndDate { get; set; }

        public TimeSpan? FromTime { get; set; }

        public TimeSpan? ToTime { get; set; }

        public int MainCenterTariffId { get; set; }
        public int? WithoutInsuranceCenterTariffId { get; set; }
        public int? DiffCenterTariffId { get; set; }

        /// <summary>
        /// توضیحات
        /// </summary>
        [MaxLength(500)]
        public string? Comment { get; set; }

        /// <summary>
        /// Allows only the enum values numbered 1 and 2, so an unset value of 0 fails.
        /// </summary>
        [Range(1, 2)]
        public InsuranceContractType ContractType { get; set; }
        public List<InsuranceContractServiceDto> Services { get; set; }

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
        ///موضوع قرارداد
        /// </summary>
        [MaxLength(200)]
        [Required(ErrorMessage = "وارد کردن عنوان الزامی می باشد")]
        public string Title { get; set; }

        /// <summary>
        /// آیدی گروه بیمار
        /// </summary>
        public int? PatientGroupId { get; set; }

        /// <summary>
        /// فعال
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// تخفیف به صورت درصد برای بیمه
        /// </summary>
        [Range(0, 100)]
        public int DiscountPercentForInsurance { get; set; } 
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // A null list and an empty list both fail, because null?.Any() gives null, which is
            // not true.
            if (Services?.Any() != true)
                yield return new ValidationResult("لیست خدمات نمی تواند خالی باشد");
            // Compares dates only, so an end time earlier on the same day as the start still
            // passes.
            if (EndDate.Date < StartDate.Date)
                yield return new ValidationResult("تاریخ پایان نمی تواند. کوچکتر از تاریخ شروع باشد");
            if (ContractType == InsuranceContractType.Insurance)
            {
                // Both ids must be given, and one alone still fails.
                if (InsuranceFundId == null || InsuranceId == null)
                    yield return new ValidationResult("انتخاب بیمه و صندوق بیمه الزامی می باشد");

            }
            if (ContractType == InsuranceContractType.FamilyDoctor)
            {
                // Setting either id is enough to fail.
                if (InsuranceFundId != null || InsuranceId != null)
                    yield return new ValidationResult("ثبت  بیمه و یا صندوق بیمه در نوع قرارداد پزشک خانواده مجاز نمی باشد");
            }
            // Checks for null, not zero, so DiscountPercent 0 together with DiscountAmount 0 still
            // fails.
            if (DiscountPercent != null && DiscountAmount != null)
                yield return new ValidationResult("وارد کردن درصد و مبلغ تخفیف بصورت همزمان مجاز نمی باشد");
            if (ContractType == InsuranceContractType.FamilyDoctor)
            {
                // Only positive values count, so a service with InsurancePercent 0 and
                // InsurancePaymentCeiling 0 passes.
                if (Services?.Any(x => x.InsurancePercent > 0) == true || Services?.Any(x => x.InsurancePaymentCeiling > 0) == true)
                    yield return new ValidationResult("مشخص کردن سهم و یا سقف بیمه در قرارداد های پزشک خانواده مجاز نمی باشد");
            }


            // Applies to every contract type; for example, InsurancePercent 20 with
            // InsuranceFixedAmount 5000 on one service fails.
            if (Services?.Any(x => x.InsurancePercent > 0 && x.InsuranceFixedAmount > 0) == true)
                yield return new ValidationResult("ارسال مبلغ ثابت و درصد بیمه بصورت همزمان مجاز نمی باشد");
        }
    }
}
