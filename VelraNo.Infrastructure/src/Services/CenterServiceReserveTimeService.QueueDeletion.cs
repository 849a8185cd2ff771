/*
 * Deletes one service-based reservation of the current center, taking its whole group with it when
 * it has a GroupId. It refuses reservations that already have receptions or came from a treatment
 * period. The removal is saved, a deletion log is written, a cancellation SMS goes out when the
 * center setting asks for it and the patient has an SMS phone, and any scheduled reminder SMS is
 * cancelled last.
 */
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using LicenseManager.Services.Services;
using VelraNo.Application.DTOs.Requests.Sms;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService : ICenterServiceReserveTimeService, IScopedDependency
{
    #region Privates

    public async Task DeleteQueueAsync(int id)
    {
        // Only reservations of the current center that carry a ServiceDetailId are found; any
        // other id, including one from another center, ends in the not-found error below.
        var queue = await context.DoctorReserveTimes.FilterCenter(centerService.GetCenterId())
            .Include(x => x.Receptions)
            .Include(x => x.Patient.User)
            .Include(x => x.Clinic)
            .Include(x => x.Office)
            .FirstOrDefaultAsync(x => x.Id == id && x.ServiceDetailId != null);

        if (queue == null)
            throw new BadRequestException("اطلاعات نوبت یافت نشد");

        // These checks run before anything is removed, so a refused deletion leaves the context
        // with no pending changes.
        if (queue.Receptions.Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        if (queue.TreatmentPeriodId != null)
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // A grouped visit takes every visit sharing its GroupId with it, including itself, so a
        // sequence is never left half cancelled; any admitted or plan-created visit among them
        // refuses the whole deletion.
        if (queue.GroupId != null)
        {
            var sequentialQueues = await context.DoctorReserveTimes
                .Include(x => x.Receptions)
                .Where(x => x.GroupId == queue.GroupId)
                .ToListAsync();
            if (sequentialQueues.Any(x => x.Receptions.Any()))
                throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");
            if (sequentialQueues.Any(x => x.TreatmentPeriodId != null))
                throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");
            context.DoctorReserveTimes.RemoveRange(sequentialQueues);
        }
        else context.DoctorReserveTimes.Remove(queue);
        // Saving before logging and messaging means the log and SMS follow only a deletion that
        // reached the database; an exception here stops both.
        await context.SaveChangesAsync();
        await log.AddLogsAsync(new()
        {
            LogType = PrilalorLogType.DeleteReserveTime,
            PatientId = queue.PatientId,
            DoctorId = queue.DoctorId
        });

        var center = await GetCenterSettingAsync();
        if (center.SendSmsCancelQueue)
        {
            var centerName = center.GetCenterName();
            // The null-conditional chain skips the SMS when the loaded patient or its phone is
            // missing instead of failing.
            if (!string.IsNullOrEmpty(queue?.Patient?.SmsPhone))
            {
                await smsService.SendWithPatternAsync(new SendSmsWithPatternDto()
                {
                    ClinicId = center.ClinicId,
                    OfficeId = center.OfficeId,
                    Mobile = queue.Patient.SmsPhone,
                    PatternType = SmsPatternType.CancelReserveTime,
                    PatternValues = [queue.Date.ToJalaliDate(), centerName]
                });
            }
        }


        // ReminderSmsId is read from the entity already in memory, so it is still available after
        // the row was removed.
        if (queue.ReminderSmsId != null)
        {
            // Any exception from cancelling the reminder is caught and dropped, so the saved
            // deletion, the log and the cancellation SMS stand regardless.
            try
            {
                await smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId.Value);
            }
            catch { }

        }
    }

    #endregion


}
