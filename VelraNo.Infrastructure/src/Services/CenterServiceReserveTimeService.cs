/*
 * Builds a center's bookable slot lists for one service on one date, and creates, validates,
 * confirms and deletes the reservations made against those slots. Each listing method loads the
 * date's shift ranges that offer the service in the current center's departments. It cuts each
 * range into visit-length slots with GenerateReserveTimes and pairs each slot with the reservation
 * stored for the same shift range and time. ReserveTimeAsync reuses GetReserveTimesAsync's slots
 * as the allowed set for ValidateAddReserveTimeAsync before it adds one row per requested time.
 * The current center from centerService scopes most queries, and GetCenterSettingAsync supplies
 * the switches for several reservations per time and for SMS sending.
 */
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Helpers;
using System.Runtime.ExceptionServices;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService(ApplicationDbContext context, IAlbenorLogService log,
    ISmsService smsService, ICenterSettingService centerSettingService, ICenterService centerService, IUserService userService) : ICenterServiceReserveTimeService, IScopedDependency
{
    /// <summary>
    /// Returns a single day holding every slot of the date's matching shift ranges, reserved or
    /// free, with patient, guest, reception and confirmation data filled in on reserved slots.
    /// </summary>
    public async Task<GetCenterServiceReserveTimeResponse> GetReserveTimesAsync(GetCenterServiceReserveTimeParams request)
    {
        var center = centerService.GetCenterId();
        var centerSetting = await GetCenterSettingAsync();

        var currentDay = request.InputDate.ToDayOfWeek();

        // Shift ranges on the input date that list the requested service, limited to departments
        // of the current clinic and office, with their services and service details loaded.
        var doctorShiftRange = await context.CenterServiceShiftRanges.AsNoTracking()
            .Where(x => x.Date == request.InputDate.Date && x.Services.Any(p => p.ServiceDetailId == request.ServiceDetailId))
            .Include(x => x.Services)
            .ThenInclude(x => x.ServiceDetail)
            .Where(x => x.CenterServiceShift.Department.ClinicId == center.ClinicId && x.CenterServiceShift.Department.OfficeId == center.OfficeId)
            .ToListAsync();

        // All reservations of the date in the current center, for any service, with patient and
        // receptions loaded because the slot rows below read them after the query has run.
        var reservedTimes = await context.DoctorReserveTimes.AsNoTracking()
            .Include(x => x.ServiceDetail)
            .Include(x => x.Patient)
            .Include(x => x.Receptions)
            .Where(x => x.Date == request.InputDate.Date)
            .FilterCenter(center)
            .ToListAsync();

        // Slot length in minutes; ReserveTimeAsync also stores this value as each new
        // reservation's AmountOfTime.
        var visitTime = await GetDurationOfDeliveryInMinutes(request.ServiceDetailId);

        var result = new List<CenterServiceReserveTimeDay>();

        var date = request.InputDate.Date;
        var day = date.ToDayOfWeek();
        var times = new List<CenterServiceReserveTimeDetailResponse>();
        var shiftRanges = doctorShiftRange.Where(x => x.Date == date);

        // With no matching shift range, one day entry with an empty time list is still returned,
        // so callers always get exactly one day.
        if (!shiftRanges.Any())
        {
            result.Add(new CenterServiceReserveTimeDay
            {
                Date = date.ToShamsi().Date,
                Day = day.GetDisplayName(),
                ReserveTimes = times
            });
            return new GetCenterServiceReserveTimeResponse
            {
                Days = result
            };
        }

        foreach (var shift in shiftRanges)
        {
            // Slots of this range; on today, slots that have already started are dropped, so they
            // are neither shown nor accepted by the time check in ValidateAddReserveTimeAsync.
            var generateTimesResult = GenerateReserveTimes(shift.StartTime, shift.EndTime, visitTime,
                1, // a shift's service row holds no capacity: one reserve per time
                date.Date == DateTime.Today);
            var shifTimes = new List<CenterServiceReserveTimeDetailResponse>();

            foreach (var item in generateTimesResult)
            {
                // A slot counts as reserved when a reservation has the same shift range id, date
                // and time; if several reservations match, only the first one's data is shown.
                var reservedTime = reservedTimes.FirstOrDefault(x => x.CenterServiceShiftRangeId == shift.Id && x.Date == date && x.Time == item.Time);
                // IsImagingDelayed is true only when the delay-cancel moment exists and has
                // passed, because a lifted comparison with null gives false, as it does for free
                // slots; ReceiveTime is the first reception's date, and IsArrived turns true once
                // any reception exists.
                shifTimes.Add(new CenterServiceReserveTimeDetailResponse
                {
                    Id = reservedTime?.Id,
                    Time = item.Time,
                    Comment = reservedTime?.Comment,
                    PatientName = reservedTime?.Patient?.GetFullName(),
                    PatientMobile = reservedTime?.Patient?.SmsPhone,
                    PatientId = reservedTime?.PatientId,
                    IsReserved = reservedTime != null,
                    ShiftRangeId = shift.Id,
                    GroupId = reservedTime?.GroupId,
                    ReceiveTime = reservedTime?.Receptions.Select(r => (DateTime?)r.ReceptionDate).FirstOrDefault(),
                    IsSentRequestReceiveMessage = reservedTime?.IsSentRequestReceiveMessage,
                    IsConfirmSelfReferral = reservedTime?.IsConfirmSelfReferral,
                    IsRequestToPrintSelfReferral = reservedTime?.IsRequestToPrintSelfReferral,
                    GuestFirstName = reservedTime?.GuestFirstName,
                    GuestLastName = reservedTime?.GuestLastName,
                    GuestMobile = reservedTime?.GuestMobile,
                    GuestNationalCode = reservedTime?.GuestNationalCode,
                    IsImagingDelayed = reservedTime?.WhenImagingReserveDelayCancel <= DateTime.Now,
                    IsArrived = reservedTime?.Receptions.Any() == true,
                    IsConfirmed = reservedTime?.IsConfirmed,
                });
            }

            if (shifTimes.Any())
            {
                times.AddRange(shifTimes);
            }
        }

        // When one time may hold several reservations, the slots that share a GroupId are folded
        // into one entry.
        if (centerSetting.EnableReserveSameTimeMultiple is true)
        {
            // GroupBy buffers all groups on its first enumeration, so removing items from times
            // inside the loop does not disturb the groups being walked.
            var groupTimes = times.Where(x => x.GroupId != null).GroupBy(x => x.GroupId).AsEnumerable();

            foreach (var groupReserveTime in groupTimes)
            {
                // The group's first slot is kept, flagged as a group entry, and re-added at the
                // end after all members are removed; e.g. group rows at 09:00 and 09:20 become one
                // 09:00 entry placed after the ungrouped slots.
                var commentItem = groupReserveTime.First();
                commentItem.Time = groupReserveTime.First().Time;
                commentItem.IsGroupReserveTime = true;
                var groupTime = times.Where(x => x.GroupId == groupReserveTime.Key).ToList();
                foreach (var item in groupTime)
                {
                    times.Remove(item);
                }

                times.Add(commentItem);
            }
        }

        result.Add(new CenterServiceReserveTimeDay
        {
            Date = date.ToShamsi().Date,
            Day = day.GetDisplayName(),
            ReserveTimes = times
        });
        return new GetCenterServiceReserveTimeResponse
        {
            Days = result
        };
    }

    /// <summary>
    /// Books one reservation row per requested time on a single shift range and service, after
    /// checking the request against the date's current slots. A reminder SMS is scheduled before
    /// the save and deleted again if the save fails; the log and the confirmation SMS follow only a
    /// successful save.
    /// </summary>
    public async Task ReserveTimeAsync(CenterServiceReserveTimeDto reserveTimeDto)
    {
        // The date's current slot list; ValidateAddReserveTimeAsync accepts only times found in it
        // and, unless several reservations per time are enabled, only free ones.
        var serviceTimes = await GetReserveTimesAsync(new GetCenterServiceReserveTimeParams
            {
                DepartmentId = reserveTimeDto.DepartmentId,
                ServiceDetailId = reserveTimeDto.ServiceDetailId,
                InputDate = reserveTimeDto.RequestDate
            }
        );
        
        var centerSetting = await GetCenterSettingAsync();
        var centerName = centerSetting.GetCenterName();

        // Loaded before validation; it is null for a guest booking or an unknown id, and both SMS
        // steps are then skipped because they need the patient's phone.
        var patient = await context.Patients
            .Include(x => x.User)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == reserveTimeDto.PatientId);

        // A guest booking is marked internal and must not also carry a patient id.
        if (!string.IsNullOrEmpty(reserveTimeDto.GuestMobile))
        {
            reserveTimeDto.InternalRequest = true;
            if (reserveTimeDto.PatientId.HasValue)
            {
                throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
            }
        }

        // Without a patient id all four guest fields are required, so every reservation names
        // either a patient or a complete guest.
        if (reserveTimeDto.PatientId == null)
        {
            if (string.IsNullOrEmpty(reserveTimeDto.GuestFirstName)
                || string.IsNullOrEmpty(reserveTimeDto.GuestLastName)
                || string.IsNullOrEmpty(reserveTimeDto.GuestMobile)
                || string.IsNullOrEmpty(reserveTimeDto.GuestNationalCode))
            {
                throw new BadRequestException("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید");
            }
        }

        // Validation runs before any SMS is scheduled or any row is added, so a rejected request
        // leaves nothing behind.
        await ValidateAddReserveTimeAsync(reserveTimeDto, serviceTimes.Days.SelectMany(x => x.ReserveTimes).ToList());

        Guid? groupId = null;
        // Several times in one request share a new GroupId, and a single time gets none; the loop
        // draws again until no stored reservation uses the id.
        if (reserveTimeDto.RequestTimes.Length > 1)
        {
            groupId = Guid.NewGuid();

            while (await context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId))
            {
                groupId = Guid.NewGuid();
            }
        }

        var visitTime = await GetDurationOfDeliveryInMinutes(reserveTimeDto.ServiceDetailId);

        // Id of the scheduled reminder, written on every new row as ReminderSmsId.
        int? queueSmsId = null;
        if (centerSetting.SendQueueReminderSms is true)
        {
            if (!string.IsNullOrEmpty(patient?.SmsPhone))
            {
                var time = reserveTimeDto.RequestTimes[0];
                // This setting must have a value when SendQueueReminderSms is on; otherwise .Value
                // throws outside the try block and the booking stops with nothing saved.
                var hours = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore!.Value;
                // The reminder is based on the first requested time; e.g. 10:30 with a 24-hour
                // lead is sent at 10:30 on the previous day. The builder's last argument is true
                // when the lead is 8 hours or less.
                var dateTime = new DateTime(reserveTimeDto.RequestDate.Year, reserveTimeDto.RequestDate.Month, reserveTimeDto.RequestDate.Day, time.Hours, time.Minutes, 0);
                var smsDate = dateTime.AddHours(-hours);
                var queueReminderText = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(
                    patient!.GetFullNameWithGenderPrefix(), centerName, dateTime.ToJalaliDate(), dateTime.To24Time(), hours <= 8));

                // A failure to schedule the reminder is swallowed: queueSmsId stays null and the
                // booking goes on without a reminder.
                try
                {
                    var queueReminder = await smsService.SendSimpleAsync(new SimpleSmsDto()
                    {
                        ClinicId = centerSetting.ClinicId,
                        OfficeId = centerSetting.OfficeId,
                        SendDate = smsDate,
                        Mobiles = [patient?.SmsPhone],
                        Text = queueReminderText
                    }, true);
                    // The second item of the returned tuple is kept as the scheduled message's id.
                    queueSmsId = queueReminder.Item2;
                }
                catch
                {
                    // ignored
                }
            }
        }

        // Center stamped on each new row through SetCenter and reused for the log entry.
        var centerInfo = centerService.GetCenterId();
        // One tracked row per requested time, all sharing the shift range, service, patient or
        // guest, group and reminder id; none is written until the single SaveChangesAsync below.
        foreach (var requestTime in reserveTimeDto.RequestTimes)
        {
            var item = new DoctorReserveTime
            {
                ServiceDetailId = reserveTimeDto.ServiceDetailId,
                CenterServiceShiftRangeId = reserveTimeDto.CenterServiceShiftRangeId,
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
                ReminderSmsId = queueSmsId,
                DepartmentId = reserveTimeDto.DepartmentId,
                CreatorId = userService.CurrentUserId()
            };

            item.SetCenter(centerInfo);
            
            context.DoctorReserveTimes.Add(item);
        }

        // The save error is held rather than thrown at once, so the scheduled reminder can be
        // deleted first.
        var resultSaveDoctorReserveTime = 0;
        Exception? saveException = null;

        try
        {
            await context.SaveChangesAsync();
        }
        catch (Exception e)
        {
            resultSaveDoctorReserveTime = 1;
            saveException = e;
        }

        // Deleting the reminder is best effort; a failure here is ignored so that the save error
        // is the one reported.
        if (resultSaveDoctorReserveTime == 1 && queueSmsId.HasValue)
        {
            try
            {
                await smsService.DeleteScheduledSmsAsync(queueSmsId.Value);
            }
            catch
            {
                // ignored
            }
        }

        if (saveException != null)
        {
            // Rethrows the original save exception with its first stack trace kept.
            ExceptionDispatchInfo.Capture(saveException).Throw();
        }

        // The log entry is written only after a successful save.
        await log.AddLogsAsync(new AddLogDto
        {
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId,
            LogType = PrilalorLogType.ReserveTime,
            PatientId = reserveTimeDto.PatientId
        });

        // The confirmation SMS carries the center name, the Jalali date and the first requested
        // time in 24-hour form; it is not inside a try block, so if sending throws, the caller
        // sees the error although the rows are already saved.
        if (centerSetting.SendSmsGetQueue is true)
        {
            if (!string.IsNullOrEmpty(patient?.SmsPhone))
            {
                await smsService.SendWithPatternAsync(new SendSmsWithPatternDto()
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = patient?.SmsPhone,
                    PatternType = SmsPatternType.AddReserveTime,
                    PatternValues =
                    [
                        centerName, reserveTimeDto.RequestDate.ToJalaliDate(),
                        reserveTimeDto.RequestTimes.FirstOrDefault().To24Time()
                    ]
                });
            }
        }
    }

    /// <summary>
    /// Deletes one reservation of the current center and rejects unknown ids and confirmed
    /// reservations. The row is loaded tracked, so Remove and SaveChangesAsync act on it directly.
    /// </summary>
    public async Task DeleteReservedTimeAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var reserveTime = await context.DoctorReserveTimes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (reserveTime is null)
        {
            throw new BadRequestException("اطلاعات نوبت یافت نشد");
        }
        if (reserveTime.IsConfirmed == true)
        {
            throw new BadRequestException("نوبت مورد نظر تایید شده است");
        }
        if (reserveTime.GroupId.HasValue)
        {
            // The count includes this row, so 1 or less means it is the group's only member, and
            // its GroupId is cleared before removal.
            var otherRequestsInGroupCount = await context.DoctorReserveTimes.CountAsync(x =>
                x.GroupId == reserveTime.GroupId);
            if (otherRequestsInGroupCount <= 1)
            {
                reserveTime.GroupId = null;
            }
        }

        context.DoctorReserveTimes.Remove(reserveTime);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Removes every reservation of the current center on the date that has a service, confirmed
    /// ones included, in one save; RemoveRange enumerates the query, so the matching rows are
    /// loaded before being marked deleted.
    /// </summary>
    public async Task DeleteAllReservedTimeAsync(DateTime requestDate)
    {
        var centerInfo = centerService.GetCenterId();
        var reservedTimes = context.DoctorReserveTimes.Where(x => x.ServiceDetailId != null && x.Date == requestDate.Date).FilterCenter(centerInfo);
        context.DoctorReserveTimes.RemoveRange(reservedTimes);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure throws BadRequestException: times given,
    /// date not past, today's times not past, patient, service, department of this center, shift
    /// range offering the service, times among the given slots, and last that the times are free.
    /// </summary>
    public async Task ValidateAddReserveTimeAsync(CenterServiceReserveTimeDto reserveTimeDto, List<CenterServiceReserveTimeDetailResponse> centerServiceTimes)
    {
        Ensure.ArgumentNotNull(reserveTimeDto, nameof(reserveTimeDto));
        var centerInfo = centerService.GetCenterId();

        if (reserveTimeDto.RequestTimes == null || !reserveTimeDto.RequestTimes.Any())
        {
            throw new BadRequestException("برای دریافت نوبت انتخاب زمان الزامی می باشد");
        }
        // Only the date part is compared, so any time on today passes here and is checked against
        // the clock next.
        if (reserveTimeDto.RequestDate.Date < DateTime.Today)
        {
            throw new BadRequestException("برای تاریخ های گذشته امکان ثبت نوبت وجود ندارد");
        }

        // On today, one requested time earlier than now rejects the whole request.
        if (reserveTimeDto.RequestDate.Date == DateTime.Today && reserveTimeDto.RequestTimes.Any(x => x < DateTime.Now.TimeOfDay))
        {
            throw new BadRequestException("برای زمان های گذشته امکان ثبت نوبت وجود ندارد");
        }

        if (reserveTimeDto.PatientId != null && !await context.Patients.AnyAsync(x => x.Id == reserveTimeDto.PatientId))
        {
            throw new BadRequestException("کد بیمار ارسال شده معتبر نمی باشد");
        }

        if (!await context.ServiceDetails.AnyAsync(x => x.Id == reserveTimeDto.ServiceDetailId))
        {
            throw new BadRequestException("کد خدمت ارسال شده معتبر نمی باشد");
        }

        // AllAsync is true when no department of the current center has the id, which includes a
        // center with no departments, so a department of another center fails.
        if (await context.Departments.FilterCenter(centerInfo).AllAsync(x => x.Id != reserveTimeDto.DepartmentId))
        {
            throw new BadRequestException("کد دپارتمان ارسال شده معتبر نمی باشد");
        }

        // The shift range must exist and list the service; this query matches on the id and the
        // service only.
        if (!await context.CenterServiceShiftRanges.AnyAsync(x => x.Id == reserveTimeDto.CenterServiceShiftRangeId &&
                x.Services.Any(p => p.ServiceDetailId == reserveTimeDto.ServiceDetailId)))
        {
            throw new BadRequestException("کد شیفت ارسال شده معتبر نمی باشد");
        }

        // Every requested time must equal the Time of some given slot; e.g. slots 08:00, 08:20 and
        // 08:40 reject a request for 08:10.
        if (!reserveTimeDto.RequestTimes.All(n => centerServiceTimes.Any(x => n == x.Time)))
        {
            throw new BadRequestException("زمان انتخاب شده معتبر نمی باشد");
        }

        var centerSetting = await centerSettingService.GetCenterSettingAsync();
        // A missing setting counts as disabled, so the free-time check runs.
        if (centerSetting?.EnableReserveSameTimeMultiple != true)
        {
            // A slot counts as taken when it has a patient id or a guest mobile; any overlap with
            // the requested times rejects the request.
            var times = centerServiceTimes.Where(x => x.PatientId != null || !string.IsNullOrEmpty(x.GuestMobile))
                .Select(x => x.Time);

            if (reserveTimeDto.RequestTimes.Intersect(times).Any())
            {
                throw new BadRequestException("زمان انتخاب شده قبلا رزرو شده است");
            }
        }
    }

    /// <summary>
    /// Marks one reservation of the current center as confirmed and rejects a second confirmation;
    /// once confirmed, DeleteReservedTimeAsync refuses to delete it.
    /// </summary>
    public async Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto)
    {
        Ensure.ArgumentNotNull(dto, nameof(ConfirmReserveTimeDto));

        var centerInfo = centerService.GetCenterId();
        var reserve = await context.DoctorReserveTimes
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == dto.Id);
        if (reserve is null)
        {
            throw new BadRequestException("اطلاعات نوبت یافت نشد");
        }

        if (reserve.IsConfirmed == true)
        {
            throw new BadRequestException("این نوبت قبلا تایید شده است");
        }

        reserve.IsConfirmed = true;

        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Slot length in minutes for a service in the current center.
    /// </summary>
    private async Task<int> GetDurationOfDeliveryInMinutes(int serviceDetailId)
    {
        var centerInfo = centerService.GetCenterId();

        // The center's own delivery time of the service; the center setting's when it has none.
        var deliveryDuration = await context.CenterServiceDetails
            .Where(x => x.ServiceDetailId == serviceDetailId)
            .FilterCenter(centerInfo)
            .Select(x => x.DeliveryDurationInMinutes)
            .FirstOrDefaultAsync();

        // FirstOrDefaultAsync yields 0 when the center has no row for the service, so a missing
        // row, a zero value or a negative value all fall back to the center setting.
        if (deliveryDuration > 0)
        {
            return deliveryDuration;
        }

        // Falls back to 5 minutes when no setting value is available; e.g. no center row and no
        // setting gives 5-minute slots.
        return centerSettingService.GetCenterSetting(centerInfo)?.HowManyMinutesToVisitForPatientService ?? 5;
    }

    /// <summary>
    /// Lists the current center's priced services whose service group is linked to the requested
    /// department; IsActive is the inverse of the row's IsDelete flag.
    /// </summary>
    public async Task<List<GetServicesForReserveTimeDto>> GetServicesForReserveTimeAsync(GetServicesForReserveTimeParams request)
    {
        var centerInfo = centerService.GetCenterId();

        // The center's services of the department's service groups, at the center's cost.
        var services = await context.CenterServiceDetails
            .Where(x => context.DepartmentServiceDetailGroups.Any(g => g.DepartmentId == request.DepartmentId && g.ServiceDetailGroupId == x.ServiceDetail.GroupId))
            .FilterCenter(centerInfo)
            .Select(g => new GetServicesForReserveTimeDto
            {
                Id = g.ServiceDetailId,
                Title = g.ServiceDetail.Title,
                Price = g.ServiceCost,
                IsActive = !g.IsDelete
            })
            .ToListAsync();

        return services;
    }

    /// <summary>
    /// Builds the same slot list as GetReserveTimesAsync as a flat list with no day wrapper, and an
    /// empty list when no shift range matches. Free slots carry 0 for Id and
    /// CenterServiceShiftRangeId, and reserved ones carry their stored values.
    /// </summary>
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetServiceShiftTimesAsync(GetCenterServiceReserveTimesParams request)
    {
        var center = centerService.GetCenterId();
        var centerSetting = await GetCenterSettingAsync();

        var currentDay = request.InputDate.ToDayOfWeek();

        var doctorShiftRange = await context.CenterServiceShiftRanges.AsNoTracking()
            .Where(x => x.Date == request.InputDate.Date && x.Services.Any(p => p.ServiceDetailId == request.ServiceDetailId))
            .Include(x => x.Services)
            .ThenInclude(x => x.ServiceDetail)
            .Where(x => x.CenterServiceShift.Department.ClinicId == center.ClinicId && x.CenterServiceShift.Department.OfficeId == center.OfficeId)
            .ToListAsync();

        var reservedTimes = await context.DoctorReserveTimes.AsNoTracking()
            .Include(x => x.ServiceDetail)
            .Include(x => x.Patient)
            .Include(x => x.Receptions)
            .Where(x => x.Date == request.InputDate.Date)
            .FilterCenter(center)
            .ToListAsync();

        var visitTime = await GetDurationOfDeliveryInMinutes(request.ServiceDetailId);

        var date = request.InputDate.Date;
        var day = date.ToDayOfWeek();
        var shiftRanges = doctorShiftRange.Where(x => x.Date == date);
        var result = new List<GetFreeTimesForReserveTimeDto>();
        var generateTimesFinalResult = new List<GetFreeTimesForReserveTimeDto>();

        if (!shiftRanges.Any())
        {
            return result;
        }
        
        foreach (var shift in shiftRanges)
        {
            var generateTimesResult = GenerateReserveTimes(shift.StartTime, shift.EndTime, visitTime,
                1, // a shift's service row holds no capacity: one reserve per time
                date.Date == DateTime.Today);
           

            foreach (var item in generateTimesResult)
            {
                var reservedTime = reservedTimes.FirstOrDefault(x => x.CenterServiceShiftRangeId == shift.Id && x.Date == date && x.Time == item.Time);
                generateTimesFinalResult.Add(new GetFreeTimesForReserveTimeDto
                {
                    Id = reservedTime?.Id ?? 0,
                    CenterServiceShiftRangeId = reservedTime?.CenterServiceShiftRangeId ?? 0,
                    Time = item.Time,
                    Comment = reservedTime?.Comment,
                    PatientName = reservedTime?.Patient?.GetFullName() ?? "",
                    PatientMobile = reservedTime?.Patient?.SmsPhone,
                    PatientId = reservedTime?.PatientId,
                    IsReserved = reservedTime != null,
                    GroupId = reservedTime?.GroupId,
                    ReceiveTime = reservedTime?.Receptions.Select(r => (DateTime?)r.ReceptionDate).FirstOrDefault(),
                    IsSentRequestReceiveMessage = reservedTime?.IsSentRequestReceiveMessage,
                    IsConfirmSelfReferral = reservedTime?.IsConfirmSelfReferral,
                    IsRequestToPrintSelfReferral = reservedTime?.IsRequestToPrintSelfReferral,
                    GuestFirstName = reservedTime?.GuestFirstName,
                    GuestLastName = reservedTime?.GuestLastName,
                    GuestMobile = reservedTime?.GuestMobile,
                    GuestNationalCode = reservedTime?.GuestNationalCode,
                    IsImagingDelayed = reservedTime?.WhenImagingReserveDelayCancel <= DateTime.Now,
                    IsArrived = reservedTime?.Receptions.Any() == true,
                    IsConfirmed = reservedTime?.IsConfirmed
                });
            }

            // The per-shift buffer is copied into result and then cleared, so each shift's slots
            // are added once.
            if (generateTimesFinalResult.Any())
            {
                result.AddRange(generateTimesFinalResult);
                generateTimesFinalResult.Clear();
            }
        }

        // Same group folding as in GetReserveTimesAsync: one entry per GroupId, moved to the end
        // of the list.
        if (centerSetting.EnableReserveSameTimeMultiple is true)
        {
            var groupTimes = result.Where(x => x.GroupId != null).GroupBy(x => x.GroupId).AsEnumerable();

            foreach (var groupReserveTime in groupTimes)
            {
                var commentItem = groupReserveTime.First();
                commentItem.Time = groupReserveTime.First().Time;
                commentItem.IsGroupReserveTime = true;
                var groupTime = result.Where(x => x.GroupId == groupReserveTime.Key).ToList();
                foreach (var item in groupTime)
                {
                    result.Remove(item);
                }

                result.Add(commentItem);
            }
        }

        return result;
    }

    /// <summary>
    /// Lists the unreserved slots of the date's matching shift ranges for the current center and
    /// service; reservation fields keep their empty values, with PatientId set to 0 rather than
    /// null.
    /// </summary>
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetCenterServiceFreeTimesAsync(GetCenterServiceReserveTimesParams request)
    {
        var center = centerService.GetCenterId();
        var centerSetting = await GetCenterSettingAsync();

        var currentDay = request.InputDate.ToDayOfWeek();

        var doctorShiftRange = await context.CenterServiceShiftRanges.AsNoTracking()
            .Where(x => x.Date == request.InputDate.Date && x.Services.Any(p => p.ServiceDetailId == request.ServiceDetailId))
            .Include(x => x.Services)
            .ThenInclude(x => x.ServiceDetail)
            .Where(x => x.CenterServiceShift.Department.ClinicId == center.ClinicId && x.CenterServiceShift.Department.OfficeId == center.OfficeId)
            .ToListAsync();

        var reservedTimes = await context.DoctorReserveTimes.AsNoTracking()
            .Include(x => x.ServiceDetail)
            .Include(x => x.Patient)
            .Include(x => x.Receptions)
            .Where(x => x.Date == request.InputDate.Date)
            .FilterCenter(center)
            .ToListAsync();

        var visitTime = await GetDurationOfDeliveryInMinutes(request.ServiceDetailId);

        var date = request.InputDate.Date;
        var day = date.ToDayOfWeek();
        var shiftRanges = doctorShiftRange.Where(x => x.Date == date);
        var result = new List<GetFreeTimesForReserveTimeDto>();
        var generateTimesFinalResult = new List<GetFreeTimesForReserveTimeDto>();

        if (!shiftRanges.Any())
        {
            return result;
        }
        
        foreach (var shift in shiftRanges)
        {
            var generateTimesResult = GenerateReserveTimes(shift.StartTime, shift.EndTime, visitTime,
                1, // a shift's service row holds no capacity: one reserve per time
                date.Date == DateTime.Today);


            foreach (var item in generateTimesResult)
            {
                var reservedTime = reservedTimes.FirstOrDefault(x => x.CenterServiceShiftRangeId == shift.Id && x.Date == date && x.Time == item.Time);

                // A slot is free when no reservation of the center has the same shift range, date
                // and time; e.g. a 09:20 booking on this range hides only 09:20.
                if (reservedTime == null)
                {
                    generateTimesFinalResult.Add(new GetFreeTimesForReserveTimeDto
                    {
                        Id = 0,
                        CenterServiceShiftRangeId = 0,
                        Time = item.Time,
                        Comment = reservedTime?.Comment,
                        PatientName = "",
                        PatientMobile = "",
                        PatientId = 0,
                        IsReserved = reservedTime != null,
                        GroupId = reservedTime?.GroupId,
                        ReceiveTime = reservedTime?.Receptions.Select(r => (DateTime?)r.ReceptionDate).FirstOrDefault(),
                        IsSentRequestReceiveMessage = reservedTime?.IsSentRequestReceiveMessage,
                        IsConfirmSelfReferral = reservedTime?.IsConfirmSelfReferral,
                        IsRequestToPrintSelfReferral = reservedTime?.IsRequestToPrintSelfReferral,
                        GuestFirstName = reservedTime?.GuestFirstName,
                        GuestLastName = reservedTime?.GuestLastName,
                        GuestMobile = reservedTime?.GuestMobile,
                        GuestNationalCode = reservedTime?.GuestNationalCode,
                        IsImagingDelayed = reservedTime?.WhenImagingReserveDelayCancel <= DateTime.Now,
                        IsArrived = reservedTime?.Receptions.Any() == true,
                        IsConfirmed = reservedTime?.IsConfirmed
                    });
                }
            }

            if (generateTimesFinalResult.Any())
            {
                result.AddRange(generateTimesFinalResult);
            }
        }

        if (centerSetting.EnableReserveSameTimeMultiple is true)
        {
            var groupTimes = result.Where(x => x.GroupId != null).GroupBy(x => x.GroupId).AsEnumerable();

            foreach (var groupReserveTime in groupTimes)
            {
                var commentItem = groupReserveTime.First();
                commentItem.Time = groupReserveTime.First().Time;
                commentItem.IsGroupReserveTime = true;
                var groupTime = result.Where(x => x.GroupId == groupReserveTime.Key).ToList();
                foreach (var item in groupTime)
                {
                    result.Remove(item);
                }

                result.Add(commentItem);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the setting of the current clinic when a clinic id is set, otherwise that of the
    /// current office, loaded without tracking. With no stored row a new CenterSetting is returned,
    /// so its switches keep default values and the 'is true' checks above read them as off.
    /// </summary>
    private async Task<CenterSetting> GetCenterSettingAsync()
    {
        var centerInfo = centerService.GetCenterId();
        return centerInfo.ClinicId != null
            ? await context.CenterSettings.AsNoTracking().Include(x => x.Clinic).FirstOrDefaultAsync(x => x.ClinicId == centerInfo.ClinicId) ?? new CenterSetting()
            : await context.CenterSettings.AsNoTracking().Include(x => x.Office).FirstOrDefaultAsync(x => x.OfficeId == centerInfo.OfficeId) ?? new CenterSetting();
    }

    /// <summary>
    /// The times from start, one visit apart, whose visit ends by end, each capacity times; on today only those not passed.
    /// </summary>
    private static List<(TimeSpan Time, int Place)> GenerateReserveTimes(TimeSpan start, TimeSpan end, int visitTime, int capacity, bool isToday)
    {
        var times = new List<(TimeSpan Time, int Place)>();
        // The loop stops when the next visit would end after end; e.g. 08:00–09:00 gives 08:00,
        // 08:20 and 08:40 with 20 minutes, but only 08:00 and 08:25 with 25 minutes. A visitTime
        // of 0 or less yields no times instead of looping forever.
        for (var time = start; visitTime > 0 && time.Add(TimeSpan.FromMinutes(visitTime)) <= end; time = time.Add(TimeSpan.FromMinutes(visitTime)))
        {
            // On today, a slot that starts before now is skipped; e.g. at 08:30 only 08:40 remains
            // from the 20-minute example.
            if (isToday && time < DateTime.Now.TimeOfDay)
                continue;
            // Place runs from 1 to capacity; every caller here passes 1, so each time appears
            // once.
            for (var place = 1; place <= capacity; place++)
                times.Add((time, place));
        }

        return times;
    }
}
