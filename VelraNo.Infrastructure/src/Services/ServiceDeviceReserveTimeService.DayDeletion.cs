/*
 * Deletes every device-booked reserve slot of the current center on one calendar day, then records
 * a log entry and notifies patients. The slots are loaded once and checked for blocking
 * conditions. They are removed and saved, and the same in-memory list is then reused for the
 * grouped log text, the optional cancel texts and the reminder cancellations. The context, logger,
 * SMS and center services come from the class's other partial parts.
 */
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDeviceReserveTimeService : IServiceDeviceReserveTimeService, IScopedDependency
{

    /// <summary>
    /// Only the date part of requestDate matters, because both sides of the filter compare .Date.
    /// </summary>
    public async Task DeleteReserveTime(DateTime requestDate)
    {
        var centerDto = _centerService.GetCenterId();
        var setting=await GetCenterSettingAsync();
        // Receptions feed the blocking check, Patient feeds the texts, and ServiceDevice supplies
        // the name used in the log.
        var freeReserveTime = await _context.DoctorReserveTimes
           .FilterCenter(centerDto)
           .Include(x => x.Receptions)
          .Include(x => x.Patient).ThenInclude(x => x.User)
          .Include(x => x.ServiceDevice)
          .Where(x => x.ServiceDeviceId != null && x.Date.Date == requestDate.Date)
          .ToListAsync();


        // An empty day throws before anything is saved, logged or sent.
        if (!freeReserveTime.Any())
            throw new BadRequestException("نوبتی یافت نشد");

        if(!freeReserveTime.Any())
            throw new BadRequestException("نوبتی یافت نشد");

        // A single slot with a reception blocks the whole day, so no partial deletion happens.
        var reserveTimesWitReception = freeReserveTime.SelectMany(x => x.Receptions);
        if (reserveTimesWitReception.Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        // A positive TreatmentPeriodId marks a slot created from a treatment plan; such slots are
        // refused here.
        var isCreateByReception=freeReserveTime.Any(x => x.TreatmentPeriodId > 0);
        if(isCreateByReception)
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // The deletion is committed before logging and texting, so a later failure does not
        // restore the slots.
        _context.DoctorReserveTimes.RemoveRange(freeReserveTime);
        await _context.SaveChangesAsync();


        // For example, slots at 09:00 and 09:30 on one device become a single block listing both
        // times.
        var groupedData=freeReserveTime.GroupBy(x=>new {x.ServiceDeviceId,ServiceDeviceName=x.ServiceDevice.Name}).ToList();
        var description=new List<string>();
        foreach(var day in groupedData) 
        { 
            description.Add($"[\r\n دستگاه {day.Key.ServiceDeviceName} :\r\n , نوبت ها : {string.Join(",\r\n",day.Select(x=>$"{x.Time.To24Time()}" ))}\r\n]");
        }
    
        await _log.AddLogsAsync(new()
        {
            LogType=Shared.AppEnums.PrilalorLogType.ServiceDeviceDeleteAllReserveTime,
            Description = string.Join(',',description),
            ObjectCreationDate=requestDate.Date
        });

        if (setting.SendSmsCancelQueue)
        {
            var centerName = setting.GetCenterName();

            // DistinctBy gives a patient with three slots one text; slots without a patient are
            // skipped.
            foreach (var reserveTime in freeReserveTime.Where(x => x.Patient != null).DistinctBy(x => x.PatientId))
            {
                await _smsService.SendWithPatternAsync(new()
                {
                    ClinicId = setting.ClinicId,
                    OfficeId = setting.OfficeId,
                    Mobile =reserveTime.Patient.SmsPhone,
                    PatternType = Shared.AppEnums.SmsPatternType.CancelAllReserveTime,
                    PatternValues = [requestDate.ToJalaliDate(), centerName]
                });
            }
        }


        // Reminder cancellation runs whether or not cancel texts are enabled, since the slots no
        // longer exist to be reminded about.
        foreach (var reserveTime in freeReserveTime.Where(x=>x.ReminderSmsId > 0))
        {
            // Each failure is swallowed so the remaining reminders are still cancelled and the
            // method completes.
            try
            {
                await _smsService.DeleteScheduledSmsAsync(reserveTime.ReminderSmsId ?? 0);
            }catch
            {

            }
        }

    }
}
