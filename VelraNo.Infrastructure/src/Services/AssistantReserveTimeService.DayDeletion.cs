/*
 * Deletes every assistant-assigned reservation for one day in the current center, then writes one
 * log entry and, if the center's setting allows, texts patients and doctors. Validation happens
 * first, and one failing check rejects the whole day, so nothing is removed. Removal is saved
 * before logging and messaging, so a later failure leaves the deletion committed. Scheduled
 * reminder texts are then cancelled whatever the setting says.
 */
using Dapper;
using VelraNo.Application;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using DNTPersianUtils.Core;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
    /// <summary>
    /// These fields hold the primary constructor parameters, so each call uses the scoped context
    /// and services it was built with.
    /// </summary>
    private readonly ApplicationDbContext _dbContext = context;
    private readonly IAlbenorLogService _albenorLogService = albenorLogService;
    private readonly ISmsService _smsService = smsService;
    private readonly ICenterService _contextAccessorWrapper = centerService;
    public async Task DeleteAssistantReserveTimes(DateTime requestDate)
    {
        var centerId = _contextAccessorWrapper.GetCenterId();
        // Read before deletion, and used only for the messaging section at the end.
        var centerSetting = await GetCenterSettingAsync();
        #region delete

        // The includes are required. Receptions feed the admission check, Patient.User.Name feeds
        // the log text, and Patient.SmsPhone and Doctor.User.Mobile feed the messages.
        var assistantReserves = await _dbContext.DoctorReserveTimes.FilterCenter(centerId)
            .Include(x => x.Receptions)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Assistant)
            .Include(x => x.Doctor).ThenInclude(x => x.User)
            .Where(x => x.AssistantId != null && x.Date.Date == requestDate.Date).ToListAsync();
        // An empty day is an error, so nothing is logged or sent.
        if (!assistantReserves.Any())
            throw new BadRequestException("نوبتی یافت نشد");

        // Any single reception on any reservation blocks the whole day.
        if (assistantReserves.SelectMany(x => x.Receptions).Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        // Reservations carrying a TreatmentPeriodId are rejected here and must be handled where they
        // were created.
        if (assistantReserves.Any(x => x.TreatmentPeriodId.HasValue))
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // The same in-memory list is still used after saving, for logging and texts.
        _dbContext.DoctorReserveTimes.RemoveRange(assistantReserves);

        await _dbContext.SaveChangesAsync();

        #endregion
        #region log 

        // Groups by assistant id and display name, using the included Assistant; for example, two
        // reservations for one assistant and one for another give two groups.
        var groupedAssistants = assistantReserves.GroupBy(x => new { x.AssistantId, AssistantName = x.Assistant.GetFullName() }).ToList();

        var logDetail = new List<string>(groupedAssistants.Count);

        foreach (var assistant in groupedAssistants)
        {
            // Each group becomes one bracketed block of "yyyy/MM/dd HH:mm - patient name" lines; a
            // missing patient or user leaves the name blank.
            logDetail.Add("[\r\n دستیار " + assistant.Key.AssistantName + " :\r\n , نوبت ها : " + string.Join(",\r\n", assistant.Select(x => @$"{x.Date.ToString("yyyy/MM/dd HH:mm")} - {x.Patient?.User?.GetFullName()}")) + "\r\n]");
        }

        // ObjectCreationDate is the deleted day, not the time of deletion.
        await _albenorLogService.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.AssistantDeleteAllReserveTime,
            Description = string.Join(',', logDetail),
            ObjectCreationDate = requestDate
        });

        #endregion
        #region send sms
        // The cancellation texts are sent only when this setting is on.
        if (centerSetting.SendSmsCancelQueue)
        {
            var centerName = centerSetting.GetCenterName();
            // A patient with two reservations that day gets two texts.
            foreach (var reserveTime in assistantReserves.Where(x => x.Patient?.SmsPhone != null).ToList())
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = reserveTime.Patient.SmsPhone,
                    PatternType = SmsPatternType.CancelAllReserveTime,
                    PatternValues = [requestDate.ToJalaliDate(), centerName]
                });
            }
            // DistinctBy sends one text per doctor, however many of their reservations were
            // removed.
            foreach (var doctorReserveTime in assistantReserves.Where(x => x.DoctorId != null).DistinctBy(x => x.DoctorId).ToList())
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = doctorReserveTime.Doctor.User.Mobile,
                    PatternType = SmsPatternType.CancelAllReserveTime,
                    PatternValues = [requestDate.ToJalaliDate(), centerName]
                });
            }
        }
        //delete sms queue, whether or not cancel texts are on, since the reservations no longer exist
        foreach (var reserveTime in assistantReserves.Where(x => x.Patient?.SmsPhone != null).ToList())
        {
            // A null ReminderSmsId makes .Value throw, and the empty catch absorbs that along with
            // any failure to delete, so the loop reaches every reservation.
            try
            {
                await _smsService.DeleteScheduledSmsAsync(reserveTime.ReminderSmsId.Value);
            }
            catch
            {
                //ignore
            }
        }
        #endregion
    }
}
