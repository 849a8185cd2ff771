/*
 * Deletes a reservation tied to a service device in the current center, or its whole group, after
 * checking that none of them led to an admission or came from a treatment period. It then saves,
 * writes two log entries, may text the patient a cancellation and tries to remove a scheduled
 * reminder SMS. It also reads a device's delivery duration and rejects a zero value. Both methods
 * limit their queries to the center returned by the center service.
 */
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.DTOs.Requests.ServiceDeviceReseveTime;
using VelraNo.Application.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDeviceReserveTimeService : IServiceDeviceReserveTimeService, IScopedDependency
{
    /// <summary>
    /// The lookup matches only reservations with a service device. Receptions, patient user, clinic
    /// and office are loaded so the checks and the log text below need no further queries.
    /// </summary>
    public async Task DeleteAsync(int id)
    {
        //check exist 
        var queue = await _context.DoctorReserveTimes
            .FilterCenter(_centerService.GetCenterId())
            .Include(x => x.Receptions)
            .Include(x => x.Patient.User)
            .Include(x =>x.Clinic)
            .Include(x =>x.Office)
            .FirstOrDefaultAsync(x => x.Id == id && x.ServiceDeviceId != null);
        if (queue is null) throw new BadRequestException("اطلاعات نوبت یافت نشد");
        //not delete reserve time with count receptions
        if (queue.Receptions.Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        // Reservations linked to a treatment period are refused here, whether or not they are
        // grouped.
        if (queue.TreatmentPeriodId != null)
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // A grouped appointment is cancelled as a whole: every reservation sharing the GroupId in
        // this center is removed, not just the requested one, and none is when any of them was
        // admitted or created by a treatment plan.
        if (queue.GroupId != null)
        {
            // This query filters only by center and GroupId, so it can include group members
            // without a service device. The requested reservation is among them and is checked
            // again.
            var entities = await _context.DoctorReserveTimes
                .FilterCenter(_centerService.GetCenterId())
                .Include(x => x.Receptions)
                .Where(x =>
                x.GroupId == queue.GroupId).ToListAsync();
            if (entities.Any(x => x.Receptions.Any()))
                throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");
            if (entities.Any(x => x.TreatmentPeriodId != null))
                throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");
            _context.DoctorReserveTimes.RemoveRange(entities);
        }
        else
        {
            _context.DoctorReserveTimes.Remove(queue);
        }
        // Nothing is persisted before this single save, so any check that throws above leaves
        // every reservation intact. The logs and SMS that follow read the already loaded queue
        // object.
        await _context.SaveChangesAsync();
        // This name lookup is not filtered by center. A missing device gives null, which the
        // description below shows as an empty name.
        var serviceDevice = await _context.ServiceDevices.Where(x => x.Id == queue.ServiceDeviceId)
            .Select(x => x.Name).FirstOrDefaultAsync();
        await _log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.DeleteReserveTime,
            PatientId = queue.PatientId,
            DoctorId = queue.DoctorId,
        });
        // A second, device-specific entry records the reservation date and device, with a
        // description giving the patient name, Jalali date and 24-hour time.
        await _log.AddLogsAsync(new AddLogDto
        {
            ObjectCreationDate = queue.Date,
            LogType = PrilalorLogType.ServiceDeviceDeleteReserveTime,
            PatientId = queue.PatientId,
            ServiceDeviceId = queue.ServiceDeviceId,
            Description =
                $" دستگاه {serviceDevice} \r\n, نوبت : {queue.Patient?.User?.FirstName} {queue.Patient?.User?.LastName}-{queue.Date.ToJalaliDate()}:{queue.Time.To24Time()}",
        });
        var center = await GetCenterSettingAsync();
        if (center.SendSmsCancelQueue)
        {
            var centerName = center.GetCenterName();
            // No cancellation text is sent when the patient has no SMS phone, even if the center
            // setting enables it.
            if (!string.IsNullOrEmpty(queue?.Patient?.SmsPhone))
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = center.ClinicId,
                    OfficeId = center.OfficeId,
                    Mobile = queue.Patient.SmsPhone,
                    PatternType = SmsPatternType.CancelReserveTime,
                    PatternValues = new string[] { queue.Date.ToJalaliDate(), centerName }
                });
            }
        }

        if (queue.ReminderSmsId is not null)
        {
            // Any exception while cancelling the scheduled reminder is swallowed, so the deletion,
            // already saved, still completes normally.
            try
            {
                await _smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId.Value);
            }
            catch (Exception)
            {
            }
           
        }
    }

    public async Task<int> GetServiceDeviceDeliveryDurationInMinutesAsync(int deviceId)
    {
        var deliveryDurationInMinutes = await _context.ServiceDevices
            .FilterCenter(_centerService.GetCenterId())
            .Where(x => x.Id == deviceId)
            .Select(x => new
            {
                x.DeliveryDurationInMinutes
            })
            .FirstOrDefaultAsync();
        // For example, a stored 30 is returned as 30, while 0 throws before any booking can use
        // it.
        if (deliveryDurationInMinutes.DeliveryDurationInMinutes == 0)
            throw new BadRequestException("جهت ثبت نوبت ابتدا مدت زمان ارائه خدمات دستگاه را مشخص نمائید ");

        return deliveryDurationInMinutes.DeliveryDurationInMinutes;
    }
}
