/*
 * Sends a daily summary SMS to each center that has summary SMS turned on in its settings. The
 * enabled settings are loaded once, without tracking, with the office and clinic names projected
 * in. For each center, it counts the non-deleted receptions for the given day, which can be
 * narrowed to a creation-time window. It also sums that day's payments, formats the message and
 * sends it to the configured receivers. Centers are handled one after another, and each send
 * result is written to the console as JSON.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class ScheduledTaskService : IScheduledTaskService, IScopedDependency
{
    #region Fields

    private readonly ApplicationDbContext _context;
    private readonly ISmsService _smsService;

    #endregion

    #region Ctor

    public ScheduledTaskService(ApplicationDbContext context, ISmsService smsService)
    {
        _context = context;
        _smsService = smsService;
    }

    #endregion

    #region SendDailyReport

    public async Task SendDailyReportSmsAsync(DateTime date)
    {
        var list = await _context.CenterSettings.AsNoTracking().Where(x => x.DailyReport.SendSummaryReportSms)
            .Select(x => new
            {
                DailyReport = x.DailyReport,
                OfficeName = x.Office.Title,
                ClinicName = x.Clinic.Name,
                ClinicId = x.ClinicId,
                OfficeId = x.OfficeId
            }).ToListAsync();

        const string text = "مدیریت محترم {0} ,تعداد پذیرش های امروز {1} و دریافتی صندوق {2} ریال می باشد";

        foreach (var item in list)
        {
            var centerInfo = new BaseCenterDto(item.ClinicId, item.OfficeId);

            // The query is only built here; it runs at CountAsync, after any optional time-window
            // filters are added.
            var receptions = _context.Receptions.FilterCenter(centerInfo)
                .Where(x => x.ReceptionDate.Date == date.Date && !x.IsDelete);

            // Payments match on clinic and office ids directly, and the time window below is never
            // applied to them.
            var payments = _context.ReceptionPayments
                .Where(x => !x.Reception.IsDelete && x.Reception.ClinicId == centerInfo.ClinicId &&
                            x.Reception.OfficeId == centerInfo.OfficeId && x.PayDate.Date == date.Date);
            
            // Both bounds are exclusive, so with a start of 08:00 a reception created at exactly
            // 08:00:00 is not counted.
            if (item.DailyReport.SummaryReportStartTime is not null)
                receptions = receptions.Where(x => x.CreateDate.TimeOfDay > item.DailyReport.SummaryReportStartTime.Value);

            if (item.DailyReport.SummaryReportEndTime is not null)
                receptions = receptions.Where(x => x.CreateDate.TimeOfDay < item.DailyReport.SummaryReportEndTime.Value);


            var receptionCount = await receptions.CountAsync();
            var paySum = await payments.SumAsync(x => x.Amount);


            // Fills the template with the office name when the center is an office, otherwise the
            // clinic name. The "#,0" format groups digits, so 1500000 becomes 1,500,000 under a
            // culture that uses commas.
            var msg = string.Format(
                text,
                centerInfo.IsOffice
                    ? item.OfficeName
                    : item.ClinicName,
                receptionCount,
                paySum.ToString("#,0")
            );

            Console.WriteLine(JsonSerializer.Serialize(await _smsService.SendSimpleAsync(new SimpleSmsDto
            {
                ClinicId = item.ClinicId,
                OfficeId = item.OfficeId,
                Text = msg,
                Mobiles = item.DailyReport.SummaryReportSmsReceivers
            }, true)));
        }
    }

    #endregion
}
