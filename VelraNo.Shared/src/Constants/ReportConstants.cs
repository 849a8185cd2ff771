/*
 * Report limits: a 32-day maximum date range with its error text, and a fixed negative bank id.
 */
namespace VelraNo.Shared.Constants;

public static class ReportConstants
{
    public const int MaxDaysRange = 32;
    public static readonly string MaxDayRangeError = $"بازه تاریخ انتخاب شده نمی تواند بیشتر از {MaxDaysRange} روز باشد";
    public const int PatientBankId = -1;
}
