/*
 * Deletes an assistant-booked appointment in the current center and then reports it. The
 * appointment is refused if it led to an admission or came from a treatment plan. Otherwise it is
 * removed, or its whole group is removed, and saved. After that a log entry is written, a
 * cancellation SMS may be sent, and any scheduled reminder is cancelled. Because saving comes
 * first, a failure in logging or messaging comes after the delete has already been committed.
 */
using DNTCommon.Web.Core;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Persistence.Extensions;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService : IAssistantReserveTimeService, IScopedDependency
{
    public async Task DeleteDoctorReserveTimeAsync(int id)
    {
        // Appointments in another center, or ones without an assistant, come back as null and get
        // the not-found error. The includes load the patient, user and assistant, and that data
        // stays in memory after the delete for the log text and phone number.
        DoctorReserveTime? queue = await context.DoctorReserveTimes.FilterCenter(centerService.GetCenterId())
            .Include(x => x.Receptions)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Assistant)
            .Include(x => x.Clinic)
            .Include(x => x.Office)
            .FirstOrDefaultAsync(x => x.Id == id && x.AssistantId != null);
        if (queue == null)
            throw new BadRequestException("اطلاعات نوبت یافت نشد");

        // Both checks run on this appointment before any group lookup, so a single bad appointment
        // fails early.
        if (queue.Receptions.Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        if (queue.TreatmentPeriodId != null)
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // A grouped appointment is deleted together with every appointment that shares its
        // GroupId, and this appointment is one of them; an admission or treatment plan behind any
        // of them refuses the whole delete.
        if (queue.GroupId != null)
        {
            var list = await context.DoctorReserveTimes.Include(x => x.Receptions).Where(x => x.GroupId == queue.GroupId).ToListAsync();
            if (list.Any(x => x.Receptions.Any()))
                throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");
            if (list.Any(x => x.TreatmentPeriodId != null))
                throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");
            context.DoctorReserveTimes.RemoveRange(list);
        }
        else
            context.DoctorReserveTimes.Remove(queue);

        // One SaveChangesAsync commits either the single removal or every removal in the group
        // together.
        await context.SaveChangesAsync();

        // The description uses the appointment's Jalali date and 24-hour time.
        await albenorLogService.AddLogsAsync(new AddLogDto()
        {
            Description = $" دستیار {queue?.Assistant?.FirstName} {queue.Assistant?.LastName} \r\n, نوبت : {queue.Patient?.User?.FirstName} {queue.Patient?.User?.LastName}-{queue.Date.ToJalaliDate()}:{queue.Time.To24Time()}",
            ObjectCreationDate = queue.Date,
            LogType = PrilalorLogType.AssistantDeleteReserveTime,
            PatientId = queue.PatientId,
            AssistantId = queue.AssistantId
        });
        // Settings are read only after the delete. The cancellation SMS goes out only when the
        // center enables it and the patient has a non-empty SmsPhone.
        var center = await GetCenterSettingAsync();
        if (center.SendSmsCancelQueue)
        {
            var centerName = center.GetCenterName();
            if (!string.IsNullOrEmpty(queue?.Patient?.SmsPhone))
            {
                // The pattern values are the Jalali appointment date followed by the center name.
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = center.ClinicId,
                    OfficeId = center.OfficeId,
                    Mobile = queue.Patient.SmsPhone,
                    PatternType = SmsPatternType.CancelReserveTime,
                    PatternValues = [queue.Date.ToJalaliDate(), centerName]
                });
            }
        }
        // Cancelling the reminder comes last. Any exception it throws is swallowed, so the delete
        // and the earlier notifications still stand.
        if (queue.ReminderSmsId != null)
        {
            try
            {
                await _smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId.Value);
            }
            catch
            {
                // ignored
            }
        }
    }
}
