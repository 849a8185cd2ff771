using System.ComponentModel.DataAnnotations;

namespace VelraNo.Shared.AppEnums;

/// <summary>
/// DateTime takes one continuous range from the start date and time to the end date and time;
/// Time takes the days of the date range and, on each, only the hours between the two times.
/// </summary>
public enum DateTimeFilterType
{
    [Display(Name = "بازه تاریخ و ساعت")] DateTime = 1,
    [Display(Name = "ساعت در هر روز")] Time = 2
}
