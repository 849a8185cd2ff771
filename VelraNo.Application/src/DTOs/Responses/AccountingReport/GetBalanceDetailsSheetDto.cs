/*
 * Requests balance details over a date range on top of BaseCenterDto, and applies the same date
 * rule as BrowseAccountsParams.
 */
using VelraNo.Services.Dto.Requests;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Responses.AccountingReport
{
    public class GetBalanceDetailsSheetDto : BaseCenterDto, IValidatableObject
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public override IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            foreach (var item in base.Validate(validationContext))
            {
                yield return item;
            }
            // The check uses only the date part: an end time earlier than the start time on the
            // same day passes, but an end date before the start date adds an error after the base
            // results.
            if (UpTo.Date < From.Date)
            {
                yield return new ValidationResult("تاریخ پایان نمی تواند. کوچکتر از تاریخ شروع باشد");
            }
        }
    }
}
