namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The day of the treatment plan a report keeps: the first, the second, or the third and later;
/// no value keeps every day.
/// </summary>
public enum TreatmentPlanDayReportEnum
{
    First = 1,
    Second = 2,
    ThirdAndMore = 3
}
