/*
 * Request to copy a doctor shift into selected months of a Persian year, naming the source by its
 * shift id or by a date range. Validate flags a request that gives both sources, requires one to
 * twelve month entries, and checks the year and each month with JalaliCalender.
 */
using VelraNo.Application.Helpers;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.CenterDoctorShift
{
    public class CopyCenterDoctorShiftRequestDto : IValidatableObject
    {
        /// <summary>
        /// Null passes Range; a given id must be 1 or more.
        /// </summary>
        [Range(1, int.MaxValue)]
        public int? SourceShiftId { get; set; }
        /// <summary>
        /// Resolves to the CurrentShiftRequestDto in the CenterDoctorShift namespace, the one
        /// declared beside this class.
        /// </summary>
        public CurrentShiftRequestDto? SourceShiftDate { get; set; }
        public int PersianYear { get; set; }
        public int[] DestinationMonths { get; set; }

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            // Giving neither an id nor a date range is not rejected here.
            if (SourceShiftId.HasValue && SourceShiftDate != null)
            {
                yield return new ValidationResult("ارسال همزمان  کد و تاریخ شیفت اصلی بصورت همزمان مجاز نمی باشد");
            }
            if (DestinationMonths?.Any() != true)
            {
                yield return new ValidationResult("انتخاب حداقل یک ماه جهت کپی شیفت الزامی می باشد");
                // Ends validation when no months are given, so the checks below can use
                // DestinationMonths without a null guard.
                yield break;
            }
            // Counts entries, not distinct months, so twelve copies of the same month pass and 13
            // entries of any kind fail.
            if (DestinationMonths.Length > 12)
            {
                yield return new ValidationResult("تعداد ماه های انتخاب شده نمی تواند بیشتر از 12 باشد");
            }

            // JalaliCalender's IsValidYear and IsValidMonthNumber decide which year and month
            // values are accepted.
            var calender = new JalaliCalender();

            if (!calender.IsValidYear(PersianYear))
            {
                yield return new ValidationResult("مقدار سال وارد شده معتبر نمی باشد");
            }
            if (DestinationMonths.Any(x => !calender.IsValidMonthNumber(x)))
            {
                yield return new ValidationResult("مقدار ماه وارد شده معتبر نمی باشد");
            }
        }
    }
}
