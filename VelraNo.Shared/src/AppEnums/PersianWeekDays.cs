/*
 * Persian week day names using the System.DayOfWeek numbering, so Shanbe is 6.
 */
namespace VelraNo.Shared.AppEnums;

public enum PersianWeekDays
{
    /// <summary>
    /// Declared first but valued 6, so sorting by value puts YekShanbe first.
    /// </summary>
    Shanbe = 6,
    YekShanbe = 0,
    DoShanbe = 1,
    SeShanbe = 2,
    ChaharShanbe = 3,
    Panjshanbe = 4,
    Jome = 5
}
