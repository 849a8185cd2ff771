using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The access checks and the day mapping that the monthly work reports rest on.
/// </summary>
public partial class ReportService
{
    /// <summary>
    /// The center settings that switch a report on, by the CenterSetting flag's name.
    /// </summary>
    private static class SettingKeys
    {
        public const string Settings_PaymentToColleagues_Activation_Calculations_IsActive = nameof(CenterSettingDto.PaymentToColleaguesCalculationsIsActive);
        public const string ActiveAssistantPerformanceReport = nameof(CenterSettingDto.AssistantPerformanceReportIsActive);
    }

    /// <summary>
    /// The report is only for a user working in a center.
    /// </summary>
    private void EnsureValidAccess()
    {
        if (!_centerService.GetCenterId().HasValue)
            throw new UnauthorizedException("دسترسی به این گزارش مجاز نیست");
    }

    private int? GetCurrentUserId()
    {
        var userId = _userService.CurrentUserId();
        return userId > 0 ? userId : null;
    }

    /// <summary>
    /// Throws unless the center has switched on the setting the key names.
    /// </summary>
    private async Task EnsureToggleActiveAsync(BaseCenterDto center, string key)
    {
        var setting = await _centerSettingService.GetCenterSettingAsync(center);
        if (setting is null || typeof(CenterSettingDto).GetProperty(key)?.GetValue(setting) is not true)
            throw new BadRequestException("این گزارش در تنظیمات مرکز فعال نیست");
    }

    /// <summary>
    /// One day of an assistant's month: the day's services, the assistant's share of them and the
    /// hours of the day's attendances.
    /// </summary>
    private static GetAssistantMonthlyWorkReportResponse.ListDto MapDailyWork(IGrouping<DateTime, DoneService> day,
        List<IGrouping<DateTime, Attendance>> attendances)
    {
        var dayAttendances = attendances.FirstOrDefault(x => x.Key == day.Key.Date);
        return new GetAssistantMonthlyWorkReportResponse.ListDto
        {
            ReceptionDate = day.Key,
            TotalWorkedHour = dayAttendances?.Sum(x => x.TotalWorkedHours()) ?? 0,
            ServiceCost = day.Sum(x => x.ServiceCost),
            AssistantShareAmount = day.Sum(x => x.DoneServiceUsers.Sum(u => u.UserShareAmount.GetValueOrDefault()))
        };
    }
}
