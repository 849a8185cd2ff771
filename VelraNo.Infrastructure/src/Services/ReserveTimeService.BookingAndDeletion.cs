/*
 * Books and cancels doctor appointment slots for the current clinic or office. ReserveTimeAsync
 * checks guest and patient input and then runs ValidateAddReserveTimeAsync. It creates one
 * DoctorReserveTime per requested time, may schedule a reminder SMS before saving, and withdraws
 * that reminder if the save fails. DeleteReservedTimeAsync removes one slot or its whole group
 * unless a reception or treatment period blocks it, then logs, texts the patient and cancels the
 * scheduled reminder. Both methods share the EF context, the SMS service, the log service and
 * per-center settings.
 */
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;
using ReceptionModel = VelraNo.Domain.Entities.Reception;
using UserModel = VelraNo.Domain.Entities.User;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
{
    public async Task ReserveTimeAsync(ReserveTimeDto reserveTimeDto)
    {
        var centerInfo = _centerService.GetCenterId();
        var doctorTimes = await GetDoctorReserveTimeAsync(new GetDoctorReserveTimeParams
        {
            OfficeId = centerInfo.OfficeId,
            ClinicId = centerInfo.ClinicId,
            DoctorId = reserveTimeDto.DoctorId,
            InputDate = reserveTimeDto.RequestDate
        });

        var centerSetting = await GetCenterSettingAsync(centerInfo);

        var centerName = centerSetting.GetCenterName();

        // The patient is loaded before validation and may be null. For guest bookings PatientId is
        // null, so patient is null and both the reminder and the confirmation SMS are skipped.
        var patient = await _context.Patients.Include(x => x.User).AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == reserveTimeDto.PatientId);

        // Giving a guest mobile marks the request as internal, and a guest booking must not also
        // carry a PatientId.
        if (!string.IsNullOrEmpty(reserveTimeDto.GuestMobile))
        {
            reserveTimeDto.InternalRequest = true;
            if (reserveTimeDto.PatientId.HasValue)
            {
                throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
            }
        }

        // Without a PatientId the booking is a guest booking, so all four guest fields must be
        // non-empty.
        if (!reserveTimeDto.PatientId.HasValue)
        {
            if (string.IsNullOrEmpty(reserveTimeDto.GuestFirstName) ||
                string.IsNullOrEmpty(reserveTimeDto.GuestLastName) || string.IsNullOrEmpty(reserveTimeDto.GuestMobile) ||
                string.IsNullOrEmpty(reserveTimeDto.GuestNationalCode))
            {
                throw new BadRequestException("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید");
            }
        }

        await ValidateAddReserveTimeAsync(reserveTimeDto, doctorTimes);
        Guid? groupId = null;
        // A GroupId is created only when several times are booked together. The loop draws new
        // GUIDs until none is already stored, and DeleteReservedTimeAsync later uses this id to
        // delete the slots as one unit.
        if (reserveTimeDto.RequestTimes.Length > 1)
        {
            groupId = Guid.NewGuid();
            while (await _context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId))
            {
                groupId = Guid.NewGuid();
            }
        }

        var visitTime = await GetDoctorVisitTime(reserveTimeDto.DoctorId);

        int? queueSmsId = null;
        // One reminder is scheduled for the first requested time only. All slots of a group store
        // its id as ReminderSmsId.
        if (centerSetting.SendQueueReminderSms)
        {
            if (!string.IsNullOrEmpty(patient?.SmsPhone))
            {
                var centerTime = reserveTimeDto.RequestTimes[0];
                // The lead time is read with .Value, so it must be set whenever reminder SMS is
                // enabled.
                var centerSettingHourBefore = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore!.Value;
                var centerTimeToList = new DateTime(reserveTimeDto.RequestDate.Year,
                    reserveTimeDto.RequestDate.Month,
                    reserveTimeDto.RequestDate.Day, centerTime.Hours, centerTime.Minutes, 0);
                // Send time is the slot start minus the lead hours. A 10:30 slot with 3 hours
                // gives 07:30 the same day; with 12 hours it gives 22:30 the day before.
                var date = centerTimeToList.AddHours(-centerSettingHourBefore);
                var smsMessage = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(
                    patient.GetFullNameWithGenderPrefix(),
                    centerName,
                    centerTimeToList.ToJalaliDate(),
                    centerTimeToList.To24Time(),
                    centerSettingHourBefore <= 8));
                try
                {
                    (bool IsSuccess, int? smsId) result = await _smsService.SendSimpleAsync(new SimpleSmsDto
                    {
                        ClinicId = centerSetting.ClinicId,
                        OfficeId = centerSetting.OfficeId,
                        SendDate = date,
                        Mobiles = new[] { patient?.SmsPhone },
                        Text = smsMessage
                    }, true);
                    // Any SMS failure is swallowed, leaving queueSmsId null, so the booking still
                    // goes ahead without a reminder.
                    queueSmsId = result.smsId;
                }
                catch
                {
                }
            }
        }

        // All slots are added to the context before one SaveChangesAsync call, so they are saved
        // together or not at all. Each slot waits for its own UniqueId.
        foreach (var requestTime in reserveTimeDto.RequestTimes)
        {
            var temp = doctorTimes.FirstOrDefault(x => x.QueueDate == reserveTimeDto.RequestDate.Date);
            reserveTimeDto.ShiftId = temp?.ShiftId ?? 0;
            var doctorReserveTime = new DoctorReserveTime
            {
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                DoctorId = reserveTimeDto.DoctorId,
                PatientId = reserveTimeDto.PatientId,
                GroupId = groupId,
                Date = reserveTimeDto.RequestDate,
                Time = requestTime,
                AmountOfTime = visitTime,
                Comment = reserveTimeDto.Comment,
                GuestFirstName = reserveTimeDto.GuestFirstName,
                GuestLastName = reserveTimeDto.GuestLastName,
                GuestNationalCode = reserveTimeDto.GuestNationalCode,
                GuestMobile = reserveTimeDto.GuestMobile,
                TreatmentPeriodId = reserveTimeDto.TreatmentPeriodId,
                ReminderSmsId = queueSmsId,
                CreatorId = _userService.CurrentUserId(),
                UniqueId = await GetUniqueIdAsync()
            };
            _context.DoctorReserveTimes.Add(doctorReserveTime);
        }

        // A failed save is caught here instead of thrown, so the scheduled reminder can be
        // withdrawn below before the error is thrown.
        var hasErrorInSave = 0;
        try
        {
            await _context.SaveChangesAsync();
        }
        catch
        {
            hasErrorInSave = 1;
        }

        // The reminder is withdrawn only when the save failed and a reminder was actually
        // scheduled. A failure to delete it is ignored, so the booking error below is still
        // thrown.
        if (hasErrorInSave == 1 && queueSmsId != null)
        {
            try
            {
                await _smsService.DeleteScheduledSmsAsync(queueSmsId.Value);
            }
            catch
            {
            }
        }

        if (hasErrorInSave == 1)
        {
            throw new BadRequestException("ثبت نوبت با خطا مواجه شد");
        }

        // The log entry and the confirmation SMS follow only a successful save.
        await _log.AddLogsAsync(new AddLogDto
        {
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
            LogType = PrilalorLogType.ReserveTime,
            PatientId = reserveTimeDto.PatientId,
            DoctorId = reserveTimeDto.DoctorId,
        });
        if (centerSetting.SendSmsGetQueue)
        {
            if (!string.IsNullOrEmpty(patient?.SmsPhone))
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = patient?.SmsPhone,
                    PatternType = SmsPatternType.AddReserveTime,
                    PatternValues = [centerName, reserveTimeDto.RequestDate.ToJalaliDate(), reserveTimeDto.RequestTimes[0].ToString(@"hh\:mm")]
                });
            }
        }
    }

    public async Task DeleteReservedTimeAsync(int id)
    {
        // Patient, doctor and their users are loaded for the log text and the cancellation SMS.
        // Receptions are loaded for the check below.
        var queue = await _context.DoctorReserveTimes.Include(x => x.Receptions).Include(x => x.Patient)
            .ThenInclude(x => x.User).Include(x => x.Doctor).ThenInclude(x => x.User).Include(x => x.Clinic)
            .Include(x => x.Office)
            .FirstOrDefaultAsync(x => x.Id == id);

        // A slot that already led to a reception cannot be deleted.
        if (queue.Receptions.Any())
        {
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");
        }

        // Slots created from a treatment period are rejected here, whether grouped or not.
        if (queue.TreatmentPeriodId != null)
        {
            throw new BadRequestException(
                "  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");
        }

        // Deleting any slot of a group removes all of its slots, and is refused when any of them
        // led to a reception or came from a treatment period.
        if (queue.GroupId != null)
        {
            var grouped = await _context.DoctorReserveTimes.Include(x => x.Receptions).Where(x => x.GroupId == queue.GroupId)
                .ToListAsync();
            if (grouped.Any(x => x.Receptions.Any()))
            {
                throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");
            }

            if (grouped.Any(x => x.TreatmentPeriodId != null))
            {
                throw new BadRequestException(
                    "  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");
            }

            // The group list also holds the requested slot, so RemoveRange deletes it with the
            // rest.
            _context.DoctorReserveTimes.RemoveRange(grouped);
        }
        else
            _context.DoctorReserveTimes.Remove(queue);

        // Changes are saved before logging and texting, so a save error stops both.
        await _context.SaveChangesAsync();

        await _log.AddLogsAsync(new AddLogDto
        {
            ObjectCreationDate = queue.Date,
            LogType = PrilalorLogType.DeleteReserveTime,
            PatientId = queue.PatientId,
            DoctorId = queue.DoctorId,
            Description =
                $" پزشک {queue?.Doctor?.User?.FirstName} {queue.Doctor?.User?.LastName} \r\n, نوبت : {queue.Patient?.User?.FirstName} {queue.Patient?.User?.LastName}-{queue.Date.ToJalaliDate()}:{queue.Time.To24Time()}",
        });
        // Settings come from the slot's own clinic and office, not from the caller's current
        // center.
        var centerSetting = await GetCenterSettingAsync(new BaseCenterDto(queue.ClinicId, queue.OfficeId));
        if (centerSetting.SendSmsCancelQueue)
        {
            var centerName = centerSetting.GetCenterName();
            if (!string.IsNullOrEmpty(queue?.Patient?.SmsPhone))
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = queue.Patient.SmsPhone,
                    PatternType = SmsPatternType.CancelReserveTime,
                    PatternValues = [queue.Date.ToJalaliDate(), centerName]
                });
            }
        }

        // Slots booked together share one reminder id, so cancelling it once covers the group.
        // Errors are ignored because the slots are already deleted.
        if (queue.ReminderSmsId != null)
        {
            try
            {
                await _smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId.Value);
            }
            catch
            {         
            }
        }
    }

    /// <summary>
    /// Throws BadRequestException on the first rule broken and returns nothing on success. The
    /// doctorTimes argument is replaced by the slots offered for this request. When v2 is true the
    /// department and shift range are also checked. centerInfo defaults to the caller's current
    /// center.
    /// </summary>
    public async Task ValidateAddReserveTimeAsync(ReserveTimeDto reserveTimeDto,
        List<CreateDoctorQueueResponse> doctorTimes = null, bool v2 = false,BaseCenterDto? centerInfo = null)
    {
        Ensure.ArgumentNotNull(reserveTimeDto, nameof(reserveTimeDto));
        if (centerInfo == null)
            centerInfo = _centerService.GetCenterId();
        if (reserveTimeDto.RequestTimes == null || !reserveTimeDto.RequestTimes.Any())
        {
            throw new BadRequestException("برای دریافت نوبت انتخاب زمان الزامی می باشد");
        }

        // Only the date part is compared, so any time later today passes this check and is tested
        // next.
        if (reserveTimeDto.RequestDate.Date < DateTime.Today)
        {
            throw new BadRequestException("برای تاریخ های گذشته امکان ثبت نوبت وجود ندارد");
        }

        if (reserveTimeDto.RequestDate.Date == DateTime.Today)
        {
            // For today, a requested time before the current time of day is rejected. At 14:00, a
            // request for 13:45 fails and one for 14:15 passes.
            if (reserveTimeDto.RequestTimes.Any(x => x < DateTime.Now.TimeOfDay))
            {
                throw new BadRequestException("برای زمان های گذشته امکان ثبت نوبت وجود ندارد");
            }
        }

        if (reserveTimeDto.PatientId != null)
        {
            var isPatientExist = await _context.Patients.AnyAsync(x => x.Id == reserveTimeDto.PatientId);
            if (!isPatientExist)
            {
                throw new BadRequestException("کد بیمار ارسال شده معتبر نمی باشد");
            }
        }

        var doctorExist = await _context.Doctors.AnyAsync(x => x.Id == reserveTimeDto.DoctorId);
        if (!doctorExist)
        {
            throw new BadRequestException("کد پزشک ارسال شده معتبر نمی باشد");
        }

        if (v2)
        {
            // Negating AllAsync with "not equal" gives "some row has this id". With an empty table
            // AllAsync returns true, so the department counts as missing.
            var departmentExists = !await _context.Departments.AllAsync(x => x.Id != reserveTimeDto.DepartmentId);
            if (!departmentExists)
            {
                throw new BadRequestException("کد دپارتمان ارسال شده معتبر نمی باشد");
            }

            // The shift range must exist and list this doctor among its persons.
            var shiftExists = await _context.CenterDoctorShiftRanges.AnyAsync(x =>
                x.Id == reserveTimeDto.CenterDoctorShiftRangeId
                && x.Persons.Any(p => p.DoctorId == reserveTimeDto.DoctorId));
            if (!shiftExists)
            {
                throw new BadRequestException("کد شیفت ارسال شده معتبر نمی باشد");
            }
        }

        if (reserveTimeDto.TreatmentPeriodId != null)
        {
            var treatmentExist =
                !await _context.TreatmentPeriods.AllAsync(x => x.Id != reserveTimeDto.TreatmentPeriodId.Value);
            if (!treatmentExist)
            {
                throw new BadRequestException("اطلاعات طول درمان یافت نشد");
            }
        }

        // Offered slots are fetched with the request's department and shift range, whether or not
        // v2 is set.
        var availableReserveTimes = await GetDoctorReserveTimeV2Async(
            new GetDoctorReserveTimeParamsV2
            {
                DoctorId = reserveTimeDto.DoctorId,
                InputDate = reserveTimeDto.RequestDate,
                DepartmentId = reserveTimeDto.DepartmentId,
                CenterDoctorShiftRangeId = reserveTimeDto.CenterDoctorShiftRangeId
            }, centerInfo);

        // Slots from every returned day are merged into one list, and the check below compares
        // times of day only.
        doctorTimes = availableReserveTimes.Days.SelectMany(x => x.ReserveTimes).ToList();

        // This passes only if every requested time matches an offered slot.
        if (!reserveTimeDto.RequestTimes.All(n => doctorTimes.Any(x => n == x.DateTime.TimeOfDay)))
        {
            throw new BadRequestException("زمان انتخاب شده معتبر نمی باشد");
        }

        var centerSetting = await _centerSettingService.GetCenterSettingAsync(centerInfo);
        // A missing setting counts as disabled, so the double-booking check runs.
        if (centerSetting?.EnableReserveSameTimeMultiple != true)
        {
            //NOTE: در صورتی که امکان ثبت دو نوبت با زمان یکسان وجود نداشته باشد نوباتی که در زمان درخواست شودهدارای PatientId باشند را چک میکنیم تا مطمئن شویم زمان درخواست شده قبلا رزرو نشده باشد
            var handledReserveTimes = await _context.DoctorReserveTimes.FilterCenter(centerInfo).Where(x => x.DoctorId == reserveTimeDto.DoctorId && x.Date.Date == reserveTimeDto.RequestDate.Date && x.Time != null && (x.PatientId != null || !string.IsNullOrEmpty(x.GuestMobile))).Select(x => x.Time.Value).ToListAsync();
            // Any overlap between requested and already taken times rejects the whole request. If
            // 09:30 is taken, a request for 09:00 and 09:30 fails.
            if (reserveTimeDto.RequestTimes.Intersect(handledReserveTimes).Any())
            {
                throw new BadRequestException("زمان انتخاب شده قبلا رزرو شده است");
            }
        }
    }
}
