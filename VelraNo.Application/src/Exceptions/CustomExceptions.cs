namespace VelraNo.Application.Exceptions;

/// <summary>
/// Messages of the errors the services throw as plain exceptions.
/// </summary>
public static class CustomExceptions
{
    public const string DynamicReportSettingNotFoundException = "تنظیمات گزارش پیدا نشد";
}
