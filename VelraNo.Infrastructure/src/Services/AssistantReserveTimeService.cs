/*
 * Books, lists, confirms and removes assistant reservations, stored as DoctorReserveTime rows, for
 * the current center. Slot lists start in GetShiftTimesAsync, which walks one shift range in steps
 * of the assistant's visit duration and flags times already booked. GetReserveTimesAsync wraps
 * those slots as a single day, and ReserveTimeAsync checks requested times against that day
 * through ValidateAddReserveTimeAsync before saving. GetAssistantVisitTime and
 * GetCenterSettingAsync are shared helpers, and the first throws when no duration is set.
 * Center-scoped lookups read the center from centerService.GetCenterId().
 */
using System.Globalization;
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AssistantReserveTime;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.AssitantReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;
using VelraNo.Application.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class AssistantReserveTimeService(ApplicationDbContext context, IMapper _mapper,
    IAlbenorLogService albenorLogService, ICenterSettingService centerSettingService,
    ISmsService smsService, ICenterService centerService, IUserService userService)
    : IAssistantReserveTimeService, IScopedDependency
{
    /// <summary>
    /// Builds a single-day response for one shift range. The slot times come from
    /// GetShiftTimesAsync, and each slot carries the assistant's visit duration. ReserveTimeAsync
    /// and ValidateAddReserveTimeAsync match requested times against this list.
    /// </summary>
    public async Task<GetAssistantReserveTimeResponse> GetReserveTimesAsync(GetAssistantReserveTimeParams request)
    {
        var response = new GetAssistantReserveTimeResponse();
        // Fetched first, so a missing visit duration fails before the shift range is read.
        var serviceDeliveryDuration = await GetAssistantVisitTime(request.AssistantId);
        // throwIfNotFound keeps its default of true here, and a range id that does not exist ends
        // in NotFoundException.
        var times = await GetShiftTimesAsync(new()
        {
            AssistantId = request.AssistantId,
            CenterAssistantShiftRangeId = request.CenterAssistantShiftRangeId,
            InputDate = request.InputDate
        });
        // GetShiftTimesAsync returns no slots for a holiday range, so an empty list is reported as
        // a closed day.
        if (!times.Any())
            throw new BadRequestException("تاریخ درخواستی تعطیل می باشد");
        
        var firstDay = request.InputDate;
        var lastDay = request.InputDate;
        // Slot times keep only hours and minutes, so any seconds are dropped before validation
        // compares requested times. IsHoliday can be fixed to false because an empty, holiday
        // result has already thrown. The Date string takes its pattern from fa-IR, but ToString
        // with a format string formats with the current culture's calendar.
        response.Days.Add(new AssistantReserveTimeDay()
        {
            Month = PersianCalendarPrimitivesUtility.GetMonthGregorian(request.InputDate.ToLongDateString()),
            DayOfWeek = PersianCalendarPrimitivesUtility.GetDayOfWeekNameGregorian(request.InputDate.ToLongDateString()),
            Day = PersianCalendarPrimitivesUtility.GetDayOfMonthGregorian(request.InputDate.ToLongDateString()),
            Date = request.InputDate.Date,
            ReserveTimes = times.Select(x => new GetAssistantReserveTimeDetailResponse
            {
                Time = new TimeSpan(x.Time.Hours, x.Time.Minutes, 0),
                IsReserved = x.IsReserved,
                IsPassedDate = x.IsPassedDate,
                Date = request.InputDate.ToString(CultureInfo.GetCultureInfo("fa-IR").DateTimeFormat.ShortDatePattern),
                VisitTime = serviceDeliveryDuration,
            }).ToList(),
            IsHoliday = false
        });
        response.Day = request.InputDate.GetDayOfMonthGregorian();
        response.Month = request.InputDate.GetMonthGregorian();
        response.Year = request.InputDate.Year;

        return response;
    }

    /// <summary>
    /// Generates the slots of one shift range for one date. It emits the StartTime slot, then one
    /// slot per step while the next step still ends at or before EndTime. Each slot is marked
    /// reserved when a booking of this assistant on this range has exactly that time.
    /// </summary>
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetShiftTimesAsync(GetCenterFreeTimesParams request,
        BaseCenterDto? centerInfo = null, bool throwIfNotFound = true)
    {
        var serviceDeliveryDuration = await GetAssistantVisitTime(request.AssistantId);
        var workTimes = new List<GetFreeTimesForReserveTimeDto>();
        // The range is found by id alone, and its assistants and center are not compared with the
        // request here.
        var shiftRange = await context.CenterAssistantShiftRanges.FirstOrDefaultAsync(x =>
                                            x.Id == request.CenterAssistantShiftRangeId) ??
                                        throw new NotFoundException("محدوده شیفت یافت نشد");

        // A booking matches only when its stored Date equals the date part of InputDate exactly,
        // so a stored Date that has a time of day is not seen.
        var reservedTime = await context.DoctorReserveTimes
            .Where(x => x.Date == request.InputDate.Date && x.AssistantId == request.AssistantId &&
                        x.CenterAssistantShiftRangeId == shiftRange.Id)
            .ToArrayAsync();

        // اگر بازه مورد نظر  تمام وقت بود
        if (shiftRange.IsAllDay)
        {
            // A holiday range yields no slots, which callers treat as a closed day.
            if (!shiftRange.IsHoliday)
            {
                var workTime = new GetFreeTimesForReserveTimeDto
                {
                    CenterAssistantShiftRangeId = shiftRange.Id,
                    Time = shiftRange.StartTime,
                    IsHoliday = shiftRange.IsHoliday,
                    Title = shiftRange.Title,
                    IsReserved = reservedTime.Any(t => t.Time == shiftRange.StartTime)
                };
                workTimes.Add(workTime);
                var time = shiftRange.StartTime;
                // The test adds one step before comparing, so a slot landing on EndTime is
                // included. With a 20-minute step, 08:00 to 09:00 gives 08:00, 08:20, 08:40 and
                // 09:00. An EndTime before StartTime gives only the start slot.
                while (time.Add(serviceDeliveryDuration.Minutes().Period) <= shiftRange.EndTime)
                {
                    workTime = new GetFreeTimesForReserveTimeDto
                    {
                        CenterAssistantShiftRangeId = shiftRange.Id,
                        Time = time.Add(serviceDeliveryDuration.Minutes().Period),
                        IsHoliday = shiftRange.IsHoliday,
                        Title = shiftRange.Title,
                        IsReserved = reservedTime.Any(x => x.Time == time.Add(serviceDeliveryDuration.Minutes().Period))
                    };
                    workTimes.Add(workTime);
                    time = time.Add(serviceDeliveryDuration.Minutes().Period);
                }
            }
        }
        else if (shiftRange.StartTime != null && shiftRange.EndTime != null)
        {
            if (shiftRange.StartTime == null)
                throw new BadRequestException("ازساعت باید مشخص باشد");

            if (shiftRange.EndTime == null)
                throw new BadRequestException("تا ساعت باید مشخص باشد");

            // اگر بازه مورد نظر  غیرتعطیل بود
            if (!shiftRange.IsHoliday)
            {
                var workTime = new GetFreeTimesForReserveTimeDto
                {
                    CenterAssistantShiftRangeId = shiftRange.Id,
                    Time = shiftRange.StartTime,
                    IsHoliday = shiftRange.IsHoliday,
                    Title = shiftRange.Title,
                    IsReserved = reservedTime.Any(x => x.Time == shiftRange.StartTime)
                };
                workTimes.Add(workTime);
                var time = shiftRange.StartTime;
                // Same stepping as the all-day branch, so a change to one loop must be made in
                // both to keep their slots equal.
                while (time.Add(serviceDeliveryDuration.Minutes().Period) <= shiftRange.EndTime)
                {
                    workTime = new GetFreeTimesForReserveTimeDto
                    {
                        CenterAssistantShiftRangeId = shiftRange.Id,
                        Time = time.Add(serviceDeliveryDuration.Minutes().Period),
                        IsHoliday = false,
                        Title = shiftRange.Title,
                        IsReserved = reservedTime.Any(x => x.Time == time.Add(serviceDeliveryDuration.Minutes().Period))
                    };
                    workTimes.Add(workTime);
                    time = time.Add(serviceDeliveryDuration.Minutes().Period);
                }
            }
        }
        else
        {
            if (throwIfNotFound)
            {
                if (!shiftRange.IsAllDay && shiftRange.StartTime == null && shiftRange.EndTime == null)
                {
                    throw new BadRequestException("برای این بازه ساعت کامل نیست");
                }
                else
                {
                    throw new BadRequestException("جهت ثبت نوبت ابتدا مدت زمان ارائه خدمات پرستار/دستیار را مشخص نمائید");
                }
            }
        }

        return workTimes;
    }

    /// <summary>
    /// Books one row per requested time for a patient or a guest. The order matters: offered slots
    /// are read and the request is validated, a reminder is scheduled so its id can be stored on
    /// the rows, the rows are saved, and only then are the log and confirmation text written.
    /// </summary>
    public async Task<List<int>> ReserveTimeAsync(AssistantReserveTimeDto request)
    {
        var lstReserve = new List<DoctorReserveTime>();
        // Reads the offered slots for this range and date. This call also throws for a holiday
        // range or a missing visit duration before any row exists.
        var serviceTimes = await GetReserveTimesAsync(new()
        {
            DepartmentId = request.DepartmentId,
            AssistantId = request.AssistantId,
            CenterAssistantShiftRangeId = request.CenterAssistantShiftRangeId,
            InputDate = request.RequestDate
        });

        // Never null, because a center without a setting row gets a fresh CenterSetting.
        var centerSetting = await GetCenterSettingAsync();
        var centerName = centerSetting.GetCenterName();
        // Null when PatientId is null or unknown, so later uses go through null-conditional
        // access.
        var patient = await context.Patients.Include(x => x.User)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == request.PatientId);
        
        var assistantFullName = await context.Users.Where(x=>x.Id==request.AssistantId).Select(x=>x.FirstName +" " +x.LastName)
            .FirstOrDefaultAsync();

        if (!string.IsNullOrEmpty(request.GuestMobile))
        {
            request.InternalRequest = true;
            if (request.PatientId != null)
                throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
        }


        // Without a patient, all four guest fields are required. A request with a patient id and
        // no guest data passes both of these checks.
        if (request.PatientId == null)
        {
            if (string.IsNullOrEmpty(request.GuestFirstName) || string.IsNullOrEmpty(request.GuestLastName) ||
                string.IsNullOrEmpty(request.GuestMobile) || string.IsNullOrEmpty(request.GuestNationalCode))
            {
                throw new BadRequestException("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید");
            }
        }
        // Runs after the guest checks, so guest errors are reported first. Validation also rejects
        // past dates, unknown departments and times not in the offered list.
        await ValidateAddReserveTimeAsync(request,
            serviceTimes.Days.SelectMany(x => x.ReserveTimes).ToList());

        Guid? groupId = null;
        // Only a request with more than one time gets a GroupId. A new Guid is drawn until no
        // existing row carries it.
        if (request.RequestTimes.Length > 1)
        {
            groupId = Guid.NewGuid();
            while (await context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId))
            {
                groupId = Guid.NewGuid();
            }
        }

        // Stored as AmountOfTime on each row.
        var visitTime =await GetAssistantVisitTime(request.AssistantId);

       
        int? queueSmsId = null;
        // Scheduled before the rows exist so that each row can hold the reminder id. Only the
        // first entry of RequestTimes is used, whatever order the times are in.
        if (centerSetting.SendQueueReminderSms)
        {
            if (!string.IsNullOrEmpty(patient?.SmsPhone))
            {
                var firstTimeRequest = request.RequestTimes[0];
                // Must have a value when reminders are on, because .Value throws otherwise.
                var sendQueueReminderSmsHowManyHoursBefore = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore!.Value;
                // Built from the date's year, month and day with the requested hour and minute,
                // and seconds set to zero. For example, 10:30 with a lead of 2 hours gives a send
                // time of 08:30 on the same day.
                var requestDateTime = new DateTime(request.RequestDate.Year, request.RequestDate.Month,
                    request.RequestDate.Day, firstTimeRequest.Hours, firstTimeRequest.Minutes, 0);
                var sendDate = requestDateTime.AddHours(-sendQueueReminderSmsHowManyHoursBefore);
                // The last argument is true when the lead time is 8 hours or fewer.
                var text = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(
                    patient.GetFullNameWithGenderPrefix(),
                    centerName,
                    requestDateTime.ToJalaliDate(),
                    requestDateTime.To24Time(),
                    sendQueueReminderSmsHowManyHoursBefore <= 8));

                // A scheduling failure is swallowed, so queueSmsId stays null and booking
                // continues without a reminder.
                try
                {
                    var res = await smsService.SendSimpleAsync(new()
                    {
                        ClinicId = centerSetting.ClinicId,
                        OfficeId = centerSetting.OfficeId,
                        SendDate = sendDate,
                        Mobiles = [patient?.SmsPhone],
                        Text = text
                    }, true);
                    // The second tuple item is kept as the scheduled message id.
                    queueSmsId = res.Item2;
                }
                catch
                {
                    // ignored
                }
            }
        }

        var centerInfo = centerService.GetCenterId();
        // Each row shares GroupId and ReminderSmsId, and takes the request date as passed,
        // including any time part.
        foreach (var requestTime in request.RequestTimes)
        {
            var reserveTime = new DoctorReserveTime
            {
                AssistantId = request.AssistantId,
                CenterAssistantShiftRangeId = request.CenterAssistantShiftRangeId,
                PatientId = request.PatientId,
                GroupId = groupId,
                Date = request.RequestDate,
                Time = requestTime,
                AmountOfTime = visitTime,
                Comment = request.Comment,
                GuestFirstName = request.GuestFirstName,
                GuestLastName = request.GuestLastName,
                GuestNationalCode = request.GuestNationalCode,
                GuestMobile = request.GuestMobile,
                ReminderSmsId = queueSmsId,
                DepartmentId = request.DepartmentId,
                CreatorId = userService.CurrentUserId(),
            };
            reserveTime.SetCenter(centerInfo);
            context.DoctorReserveTimes.Add(reserveTime);
            lstReserve.Add(reserveTime);
        }

        // A save failure is caught so the scheduled reminder can be removed before the error is
        // raised. The original exception is not passed on.
        var hasError = 0;
        try
        {
            await context.SaveChangesAsync();
        }
        catch
        {
            hasError = 1;
        }

        if (hasError == 1 && queueSmsId != null)
        {
            try
            {
                // A failure here is ignored so that the BadRequestException below is still thrown.
                await smsService.DeleteScheduledSmsAsync(queueSmsId.Value);
            }
            catch
            {
                // ignore
            }
        }

        if (hasError == 1)
        {
            throw new BadRequestException("ثبت نوبت با خطا مواجه شد");
        }

        // Logged only after a successful save, and the times appear in request order.
        await albenorLogService.AddLogsAsync(new()
        {
            ObjectCreationDate = request.RequestDate,
            LogType = PrilalorLogType.AssistantReserveTime,
            PatientId = request.PatientId,
            AssistantId = request.AssistantId,
            Description =$" دستیار {assistantFullName} \r\n, نوبت : {patient?.User?.FirstName} {patient?.User?.LastName}-{request.RequestDate.Date.ToJalaliDate()}:{string.Join(',',request.RequestTimes.Select(x=>x.To24Time()))}",
        });
        
        // This send has no try block, so a failure reaches the caller even though the rows are
        // already saved.
        if (centerSetting.SendSmsGetQueue)
        {
            if (!string.IsNullOrEmpty(patient?.SmsPhone))
            {
                await smsService.SendWithPatternAsync(new()
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = patient?.SmsPhone,
                    PatternType = SmsPatternType.AddReserveTime2,
                    PatternValues =
                    [
                        centerName, request.RequestDate.ToJalaliDate(), request.RequestTimes.FirstOrDefault().To24Time(),
                        centerName
                    ]
                });
            }
        }

        // EF Core fills in the generated keys during SaveChangesAsync, so the ids are known here.
        return lstReserve.Select(x => x.Id).ToList();
    }

    /// <summary>
    /// Adds rows like ReserveTimeAsync does, but without ValidateAddReserveTimeAsync, CreatorId, a
    /// reminder, a log or SMS. Nothing that already exists is removed here.
    /// </summary>
    public async Task<List<int>> ReplaceReserveTimeAsync(ReplaceAssistantReserveTimeDto request)
    {
        var lstReserve = new List<DoctorReserveTime>();
        // This call throws for a holiday range or a missing visit duration before any row is
        // added.
        var serviceTimes = await GetReserveTimesAsync(new()
        {
            DepartmentId = request.DepartmentId,
            AssistantId = request.AssistantId,
            CenterAssistantShiftRangeId = request.CenterAssistantShiftRangeId,
            InputDate = request.RequestDate
        });
        var patient = await context.Patients.Include(x => x.User)
            .AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == request.PatientId);
        if (!string.IsNullOrEmpty(request.GuestMobile))
        {
            request.InternalRequest = true;
            if (request.PatientId != null)
                throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
        }


        if (request.PatientId == null)
        {
            if (string.IsNullOrEmpty(request.GuestFirstName) || string.IsNullOrEmpty(request.GuestLastName) ||
                string.IsNullOrEmpty(request.GuestMobile) || string.IsNullOrEmpty(request.GuestNationalCode))
            {
                throw new BadRequestException("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید");
            }
        }

        Guid? groupId = null;
        if (request.RequestTimes.Length > 1)
        {
            groupId = Guid.NewGuid();
            while (await context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId))
            {
                groupId = Guid.NewGuid();
            }
        }
        var visitTime =await GetAssistantVisitTime(request.AssistantId);
        var centerInfo = centerService.GetCenterId();
        foreach (var requestTime in request.RequestTimes)
        {
            var reserveTime = new DoctorReserveTime
            {
                AssistantId = request.AssistantId,
                CenterAssistantShiftRangeId = request.CenterAssistantShiftRangeId,
                PatientId = request.PatientId,
                GroupId = groupId,
                Date = request.RequestDate,
                Time = requestTime,
                AmountOfTime = visitTime,
                Comment = request.Comment,
                GuestFirstName = request.GuestFirstName,
                GuestLastName = request.GuestLastName,
                GuestNationalCode = request.GuestNationalCode,
                GuestMobile = request.GuestMobile,
                DepartmentId = request.DepartmentId
            };
            reserveTime.SetCenter(centerInfo);
            context.DoctorReserveTimes.Add(reserveTime);
            lstReserve.Add(reserveTime);
        }

        // A save failure reaches the caller unchanged.
        await context.SaveChangesAsync();

        return lstReserve.Select(x => x.Id).ToList();
    }

    /// <summary>
    /// Only rows of the current center are found, so an id from another center ends in
    /// NotFoundException. No admission check runs before removal.
    /// </summary>
    public async Task DeleteReservedTimeAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var reserveItem = await context.DoctorReserveTimes.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (reserveItem != null)
        {
            context.DoctorReserveTimes.Remove(reserveItem);
            await context.SaveChangesAsync();
        }
        else
        {
            throw new NotFoundException("رکورد مورد نظر یافت نشد");
        }
    }

    /// <summary>
    /// Removes each assistant booking of the current center on the date. It skips the admission,
    /// treatment-period, log and SMS steps that DeleteAssistantReserveTimes runs.
    /// </summary>
    public async Task DeleteAllReservedTimeAsync(DateTime requestDate)
    {
        var centerInfo = centerService.GetCenterId();
        // ToListAsync returns an empty list rather than null when nothing matches. An empty list
        // then saves no changes.
        var reserveItem =
            await context.DoctorReserveTimes.FilterCenter(centerInfo)
                .Where(x => x.AssistantId != null && x.Date.Date == requestDate.Date).ToListAsync();
        if (reserveItem != null)
        {
            context.DoctorReserveTimes.RemoveRange(reserveItem);
            await context.SaveChangesAsync();
        }
        else
        {
            throw new NotFoundException("رکورد مورد نظر یافت نشد");
        }
    }

    /// <summary>
    /// Lists assistants who are persons on shift ranges of the current center's departments and who
    /// also belong to one of that center's departments.
    /// </summary>
    public async Task<List<GetAssistantForReserveTimeResponse>> GetAssistantsForReserveTimeAsync(
    GetAssistantForReserveTimeParams request)
    {
        var centerInfo = centerService.GetCenterId();
        // IsDelete sits inside the Any, but it refers to the shift person row x and not to the
        // department link d.
        var query = context.CenterAssistantShiftRangePersons
            .Where(x => x.CenterAssistantShiftRange.CenterAssistantShift.Department.OfficeId == centerInfo.OfficeId
                        && x.CenterAssistantShiftRange.CenterAssistantShift.Department.ClinicId ==
                        centerInfo.ClinicId &&
                        x.Assistant.AssistantDepartments.Any(d => d.Department.ClinicId == centerInfo.ClinicId
                                                                  && d.Department.OfficeId == centerInfo.OfficeId &&
                                                                  !x.IsDelete));

        // Matches the text anywhere inside either the first or the last name.
        if (!string.IsNullOrWhiteSpace(request.Name))
        {
            // جستجو بر اساس نام کاربر
            query = query.Where(x => x.Assistant.FirstName.Contains(request.Name) ||
                                     x.Assistant.LastName.Contains(request.Name));
        }

        if (request.DepartmentId.HasValue)
        {
            // جستجو بر اساس دپارتمان
            query = query.Where(x => x.CenterAssistantShiftRange.CenterAssistantShift.DepartmentId ==
                                     request.DepartmentId);
        }

        // Distinct runs on the projected id and name, so an assistant on many ranges appears once
        // for each id and name pair.
        return await query
            .Select(x => new GetAssistantForReserveTimeResponse
            {
                Id = x.AssistantId, FullName = x.Assistant.FirstName + " " + x.Assistant.LastName
            }).Distinct().ToListAsync();
    }

    /// <summary>
    /// Summarises each shift range the assistant is on for the date. It returns one entry per range
    /// that has slots, with the range's start time and whether any slot is booked. Holiday ranges
    /// yield no slots and are left out.
    /// </summary>
    public async Task<List<GetFreeTimesForReserveTimeDto>> GetServiceDeviceFreeTimesAsync(
        GetAssistantFreeTimesParams request)
    {
        var response = new List<GetFreeTimesForReserveTimeDto>();
        // The range Date must equal request.Date exactly, and deleted person rows are skipped.
        var shifts = await context.CenterAssistantShiftRangePersons
            .Where(x => x.AssistantId == request.AssistantId
                        && x.CenterAssistantShiftRange.Date == request.Date && !x.IsDelete)
            .Select(x => new
            {
                Id = x.CenterAssistantShiftRange.Id,
                x.CenterAssistantShiftRange.StartTime,
                x.CenterAssistantShiftRange.EndTime,
                x.CenterAssistantShiftRange.Title,
                x.CenterAssistantShiftRange.IsHoliday
            }).ToListAsync();
        foreach (var CenterAssistantShiftRangeId in shifts)
        {
            // Each range costs its own queries for the visit time, the range and its bookings. It
            // throws in the same cases that GetShiftTimesAsync does.
            var freeTimes = await GetShiftTimesAsync(new()
            {
                AssistantId = request.AssistantId,
                CenterAssistantShiftRangeId = CenterAssistantShiftRangeId.Id,
                InputDate = request.Date
            });
            if (freeTimes.Any())
            {
                // IsReserved is true when at least one slot of the range is booked, not only when
                // all of them are.
                response.Add(new GetFreeTimesForReserveTimeDto
                {
                    CenterAssistantShiftRangeId = CenterAssistantShiftRangeId.Id,
                    Time = CenterAssistantShiftRangeId.StartTime,
                    IsHoliday = CenterAssistantShiftRangeId.IsHoliday,
                    Title = CenterAssistantShiftRangeId.Title,
                    IsReserved = freeTimes.Any(x =>
                        x.CenterAssistantShiftRangeId == CenterAssistantShiftRangeId.Id && x.IsReserved)
                });
            }
        }

        return response;
    }

    /// <summary>
    /// A row can be confirmed once, and a second call for the same row throws.
    /// </summary>
    public async Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto request)
    {
        Ensure.ArgumentNotNull(request, "ConfirmReserveTimeDto");

        var centerInfo = centerService.GetCenterId();
        var model = await context.DoctorReserveTimes.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (model == null)
        {
            throw new BadRequestException("اطلاعات نوبت یافت نشد");
        }

        // The is-true pattern treats a null IsConfirmed as not yet confirmed.
        if (model.IsConfirmed is true)
        {
            throw new BadRequestException("این نوبت قبلا تایید شده است");
        }

        model.IsConfirmed = true;
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Looks up AssistantReserveTimes by id alone, without the center filter that the other lookups
    /// use.
    /// </summary>
    public async Task<bool> IsExist(int assistantReserveTimeId)
    {
        return await context.AssistantReserveTimes
            .AnyAsync(x => x.Id == assistantReserveTimeId);
    }


    /// <summary>
    /// Returns the assistant's visit length in minutes for the current center. A missing detail row
    /// and a null duration both become 0 and throw, while any other value is returned as stored.
    /// </summary>
    private async Task<int> GetAssistantVisitTime(int assistantId)
    {
        var centerInfo = centerService.GetCenterId();
        var result = await context.AssistantDetails.FilterCenter(centerInfo).Where(x => x.AssistantId == assistantId)
            .Select(x => x.ServiceDeliveryDurationInMinutes ?? 0)
            .FirstOrDefaultAsync();
        if (result == 0)
            throw new BadRequestException("جهت ثبت نوبت ابتدا مدت زمان ارائه خدمات پرستار/دستیار را مشخص نمائید ");
        return result;
    }

    /// <summary>
    /// Uses the clinic setting when ClinicId is set, and reads the office setting only when
    /// ClinicId is null. A missing row yields a new CenterSetting rather than null. The result is
    /// read without tracking, so changes made to it are not saved by SaveChangesAsync.
    /// </summary>
    private async Task<CenterSetting> GetCenterSettingAsync()
    {
        var centerInfo = centerService.GetCenterId();
        CenterSetting? centerSettings;
        if (centerInfo.ClinicId != null)
        {
            centerSettings = await context.CenterSettings
                                 .Include(x => x.Clinic)
                                 .AsNoTracking()
                                 .FirstOrDefaultAsync(x => x.ClinicId == centerInfo.ClinicId)
                             ?? new();
        }
        else
        {
            centerSettings = await context.CenterSettings
                                 .Include(x => x.Office)
                                 .AsNoTracking()
                                 .FirstOrDefaultAsync(x => x.OfficeId == centerInfo.OfficeId)
                             ?? new();
        }

        return centerSettings;
    }
}
