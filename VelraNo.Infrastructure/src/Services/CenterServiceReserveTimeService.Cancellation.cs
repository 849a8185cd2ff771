/*
 * Cancels doctor reserve times for the current center, either every service-linked slot on one day
 * or a single slot by id. Both methods load the slots scoped with FilterCenter and include
 * receptions and patient, then reject the request if any loaded slot has a reception or a
 * treatment period. Otherwise they remove the slots and save. Only when the center setting enables
 * cancel SMS do they send a pattern SMS and try to delete the scheduled reminder. Removal is saved
 * before any SMS call, so an SMS error cannot undo it.
 */
using DNTPersianUtils.Core;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService : ICenterServiceReserveTimeService, IScopedDependency
{
    /// <summary>
    /// Matches by calendar day only, so a requestDate of 14:30 selects every slot on that date
    /// whatever its time, but only slots with a ServiceDetailId.
    /// </summary>
    public async Task CancelReserveTimeAsync(DateTime requestDate)
    {
        var centerInfo = centerService.GetCenterId();
        var centerSetting = await GetCenterSettingAsync();

        var reserveTimeQueue = await context.DoctorReserveTimes.FilterCenter(centerInfo)
                           .Include(x => x.Receptions)
                           .Include(x => x.Patient)
                           .ThenInclude(x => x.User)
                           .Where(x => x.ServiceDetailId != null && x.Date.Date == requestDate.Date)
                           .ToListAsync();
        if (!reserveTimeQueue.Any())
            throw new BadRequestException("نوبتی یافت نشد");

        if (!reserveTimeQueue.Any())
            throw new BadRequestException("نوبتی یافت نشد");

        // The check is all-or-nothing: one slot with a reception rejects the whole day before
        // anything is removed.
        if (reserveTimeQueue.SelectMany(x => x.Receptions).Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        if (reserveTimeQueue.Any(x => x.TreatmentPeriodId != null))
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // Every slot for the day goes in one save, so the day is either fully removed or not at
        // all.
        context.DoctorReserveTimes.RemoveRange(reserveTimeQueue);
        await context.SaveChangesAsync();
        if (centerSetting.SendSmsCancelQueue)
        {
            var centerName = centerSetting.GetCenterName();
            // Patients without an SmsPhone are skipped, and a patient with two slots that day
            // receives one message per slot.
            foreach (var item in reserveTimeQueue.Where(item => !string.IsNullOrEmpty(item?.Patient?.SmsPhone)).ToList())
                await smsService.SendWithPatternAsync(new()
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = item.Patient.SmsPhone,
                    PatternType = AppEnums.SmsPatternType.CancelAllReserveTime,
                    PatternValues = [requestDate.ToJalaliDate(), centerName]
                });
            // A failure deleting one reminder is swallowed so the loop goes on to the remaining
            // reminders, and the rows stay deleted.
            foreach (var item in reserveTimeQueue.Where(x => x.ReminderSmsId != null).ToList())
                try
                {
                    await smsService.DeleteScheduledSmsAsync(item.ReminderSmsId!.Value);
                }
                catch
                {

                }
        }
    }

    /// <summary>
    /// The id lookup is scoped by FilterCenter, so an id belonging to another center reads as not
    /// found.
    /// </summary>
    public async Task DeleteReserveTimeAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var queue = await context.DoctorReserveTimes
        .FilterCenter(centerInfo)
        .Include(x => x.Receptions)
        .Include(x => x.Patient)
        .ThenInclude(x => x.User)
        .FirstOrDefaultAsync(x => x.Id == id) ?? throw new VelraNo.Application.Exceptions.BadRequestException("نوبتی یافت نشد");
        if (queue.Receptions.Any())
            throw new VelraNo.Application.Exceptions.BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");
        if (queue.TreatmentPeriodId != null)
            throw new VelraNo.Application.Exceptions.BadRequestException("نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        context.DoctorReserveTimes.Remove(queue);
        await context.SaveChangesAsync();

        // Here the setting is read only after the row is removed, so the removal stands whatever
        // the setting says.
        var centerSetting = await GetCenterSettingAsync();
        if (centerSetting.SendSmsCancelQueue)
        {
            await smsService.SendWithPatternAsync(new()
            {
                ClinicId = centerSetting.ClinicId,
                OfficeId = centerSetting.OfficeId,
                Mobile = queue.Patient.SmsPhone,
                PatternType = AppEnums.SmsPatternType.CancelReserveTime,
                PatternValues = [queue.Date.ToJalaliDate(), centerSetting.GetCenterName()]
            });
            if (queue.ReminderSmsId != null)
                try
                {
                    await smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId!.Value);
                }
                catch
                {

                }
        }
    }
}
