/*
 * Deletes every doctor reservation on one calendar day for the current center, and only when none
 * of them has a reception or belongs to a treatment period. The matching rows are loaded with
 * their patient, doctor and receptions, checked, removed and saved. The save comes first, then a
 * log entry grouped by doctor, then optional cancellation SMS, then cancellation of any scheduled
 * reminder SMS. Because the save happens before the logging and SMS steps, a failure in those
 * steps leaves the deletion in place.
 */
using LicenseManager.Services.Services;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Persistence;
using VelraNo.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VelraNo.Persistence.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using System.Linq.Expressions;
using VelraNo.Application.Extensions;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
    {

        #region Methods

        public async Task DeleteAllReservedTimeAsync(DeleteAllReserveTimeDto deleteAllTimesDto)
        {
            Ensure.ArgumentNotNull(deleteAllTimesDto, nameof(deleteAllTimesDto));
            var centerInfo = _centerService.GetCenterId();
            // Only the date part is compared, so every reservation on that day matches whatever
            // its time. Rows with no doctor are left out, and the navigation properties are loaded
            // because the log and SMS steps read them.
            var reserveTimes = await _context.DoctorReserveTimes
                .Include(x => x.Patient)
                .ThenInclude(x => x.User)
                .Include(x => x.Doctor)
                .ThenInclude(x => x.User)
                .Include(x => x.Receptions)
                .FilterCenter(centerInfo)
                .Where(x => x.DoctorId != null && x.Date.Date == deleteAllTimesDto.RequestDate.Date)
                .ToListAsync();

            // All checks run on the whole loaded set before anything is removed. One blocked
            // reservation therefore rejects the request and nothing is deleted.
            if (!reserveTimes.Any())
                throw new BadRequestException("نوبتی یافت نشد");

            if (reserveTimes.SelectMany(x => x.Receptions).Any())
                throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

            if (reserveTimes.Any(x => x.TreatmentPeriodId != null))
                throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

            _context.DoctorReserveTimes.RemoveRange(reserveTimes);
            await _context.SaveChangesAsync();

            // The log groups by doctor ID and display name together. Each group becomes one
            // bracketed block listing that doctor's reservations through GetLogString.
            var groupByDoctor = reserveTimes.GroupBy(x => new { x.DoctorId, DoctorName = x.Doctor.GetFullName() }).ToList();

            var details = new List<string>();

            foreach (var item in groupByDoctor)
            {
                details.Add(
                $@"[
 پزشک {item.Key.DoctorName} :
 , نوبت ها : {string.Join(",\r\n", item.Select(x => x.GetLogString()))}
]"
                );
            }

            await _log.AddLogsAsync(
                new AddLogDto
                {
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                    LogType = PrilalorLogType.DeleteAllReserveTime,
                    Description = string.Join(',', details),
                    ObjectCreationDate = deleteAllTimesDto.RequestDate,
                });

            // Settings are looked up by the clinic and office IDs in the request, not by the
            // center resolved above.
            var centerSetting = await GetCenterSettingAsync(new(deleteAllTimesDto.ClinicId, deleteAllTimesDto.OfficeId));

            // No cancellation SMS is sent when SendSmsCancelQueue is off; reminder cleanup below
            // still runs.
            if (centerSetting.SendSmsCancelQueue)
            {
                var clinicName = centerSetting.GetCenterName();
                // Unconfirmed reservations get one SMS each, with no grouping by patient. For
                // example, a patient with two unconfirmed and two confirmed bookings that day
                // receives two messages here and one from the confirmed loop below.
                foreach (var item in reserveTimes.Where(x => x.IsConfirmed != true).ToList())
                    await _smsService.SendWithPatternAsync(new()
                    {
                        ClinicId = centerSetting.ClinicId,
                        OfficeId = centerSetting.OfficeId,
                        Mobile = item.Patient!.SmsPhone,
                        PatternType = SmsPatternType.CancelAllReserveTime,
                        PatternValues =
                        [
                            deleteAllTimesDto.RequestDate.ToJalaliDate(),
                            clinicName
                        ]
                    });

                // Confirmed reservations are reduced to one per patient ID, so each such patient
                // gets a single message.
                foreach (var item in reserveTimes.Where(x => x.IsConfirmed == true).DistinctBy(x => x.Patient!.Id).ToList())
                    await _smsService.SendWithPatternAsync(new()
                    {
                        ClinicId = centerSetting.ClinicId,
                        OfficeId = centerSetting.OfficeId,
                        Mobile = item.Patient!.SmsPhone,
                        PatternType = SmsPatternType.CancelAllReserveTime,
                        PatternValues =
                        [
                            deleteAllTimesDto.RequestDate.ToJalaliDate(),
                            clinicName
                        ]
                    });
            }

            foreach (var timeItem in reserveTimes.Where(x => x.ReminderSmsId != null).ToList())
            {
                // Any exception from cancelling a scheduled reminder is swallowed. One failure
                // does not stop the remaining cancellations, and it does not undo the deletion
                // that is already saved.
                try
                {
                    await _smsService.DeleteScheduledSmsAsync(timeItem.ReminderSmsId.Value);
                }
                catch
                {

                }
            }
        }
        #endregion Methods
    }
}
