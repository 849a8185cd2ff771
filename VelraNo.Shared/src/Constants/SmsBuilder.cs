/*
 * Fills SMS templates by swapping #Token# placeholders for caller values. Each builder null-checks
 * its params record, picks a template (the survey text comes from the caller, the other two from
 * SmsConstants.ReserveTime), then chains case-insensitive Replace calls. Tokens missing from the
 * template are skipped, and tokens with no matching Replace stay in the output.
 */
using System;

namespace VelraNo.Shared.Constants;

public static class SmsBuilder
{
    public static string BuildSurveyText(BuildSurveyTextParams buildSurveyTextParams)
    {
        ArgumentNullException.ThrowIfNull(buildSurveyTextParams);
        // A null PatientFirstName or CenterName erases its placeholder, because Replace treats a
        // null replacement as an empty string.
        return buildSurveyTextParams.Text
            .Replace(SmsConstants.DynamicParameters.PatientFirstName, buildSurveyTextParams.PatientFirstName,
                StringComparison.OrdinalIgnoreCase)
            .Replace(SmsConstants.DynamicParameters.CenterName, buildSurveyTextParams.CenterName,
                StringComparison.OrdinalIgnoreCase);
    }

    public static string BuildReserveTimePrePaidText(BuildReserveTimePrePaidTextParams request)
    {
        ArgumentNullException.ThrowIfNull(request);
        return SmsConstants.ReserveTime.PrePaidText
            .Replace(SmsConstants.DynamicParameters.Link, request.Link, StringComparison.OrdinalIgnoreCase)
            .Replace(SmsConstants.DynamicParameters.CenterName, request.CenterName, StringComparison.OrdinalIgnoreCase);
    }
    
    public static string BuildQueueSmsReminder(BuildQueueSmsReminderParams request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // IsToday picks the template that has no #Date# token, so Date is ignored then; for
        // example IsToday=true with Time "10:30" yields a text with only the name, time and center
        // filled.
        var content = request.IsToday
            ? SmsConstants.ReserveTime.QueuReminderTodayText
            : SmsConstants.ReserveTime.QueuReminderDateText;

        return content
            .Replace(SmsConstants.DynamicParameters.PatientFullName, request.PatientFullName,
                StringComparison.OrdinalIgnoreCase)
            .Replace(SmsConstants.DynamicParameters.CenterName, request.CenterName, StringComparison.OrdinalIgnoreCase)
            .Replace(SmsConstants.DynamicParameters.Date, request.Date, StringComparison.OrdinalIgnoreCase)
            .Replace(SmsConstants.DynamicParameters.Time, request.Time, StringComparison.OrdinalIgnoreCase)
            .Replace(SmsConstants.DynamicParameters.CenterName, request.CenterName, StringComparison.OrdinalIgnoreCase)
            ;
    }

    /// <summary>
    /// Positional records carrying each builder's inputs, with value equality and init-only
    /// properties.
    /// </summary>
    public record BuildSurveyTextParams(string Text, string PatientFirstName, string CenterName);
    public record BuildReserveTimePrePaidTextParams(string Link, string CenterName);
    public record BuildQueueSmsReminderParams(
        string PatientFullName, string CenterName,
        string Date, string Time, bool IsToday);
}
