using DNTPersianUtils.Core;
using LicenseManager.Services.Dto.Requests;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Constants;
using VelraNo.Application.DTOs.Requests.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTimes;
using VelraNo.Application.DTOs.Responses.CenterServiceReserveTime;
using VelraNo.Application.DTOs.Responses.QueueType;
using VelraNo.Application.DTOs.Responses.ReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Dto.Responses;
using VelraNo.Shared;

namespace VelraNo.Infrastructure.Services;

public partial class CenterServiceReserveTimeService(
    Persistence.Context.AppDbContext context,
    ITreatmentPeriodService _treatmentPeriodService,
    IHttpContextAccessor httpContext,
    ISmsService smsService) : ICenterServiceReserveTimeService, IScopedDependency
{
    /// <summary>
    /// Replaces the whole list of shifts for one setup on one calendar day. There is at most one
    /// shift-range row per setup and date, and this method either creates it or overwrites its
    /// shifts.
    /// </summary>
    public async Task SetShiftRange(SetCenterServiceReserveTimeShiftRangeParams request)
    {
        var centerInfo = httpContext.GetCenterId();
        // The time part is dropped so the lookup and the stored row match whatever time of day the
        // client sent.
        var shiftDate = request.Date.Date;

        // An empty list is refused here. The pattern matches only a non-null list with Count 0.
        if (request.Shifts is { Count: 0 })
            throw new BadRequestException("شیفت کاری ارسال نشده است");
        var shiftDayRange = await context.CenterServiceShiftRanges.FilterCenter(centerInfo)
                           .Where(x => x.CenterServiceReserveSetupId == request.CenterServiceReserveSetupId
                                    && x.Date.Date == shiftDate)
                           .FirstOrDefaultAsync();
        if (shiftDayRange == null)
        {
            shiftDayRange = new()
            {
                CenterServiceReserveSetupId = request.CenterServiceReserveSetupId,
                Date = shiftDate,
                ShiftRanges = request.Shifts.Select(shift => new CenterServiceShiftDays()
                {
                    From = shift.From,
                    To = shift.To,
                }).ToList()
            };
            await context.CenterServiceShiftRanges.AddAsync(shiftDayRange);
        }
        else
        {
            // The incoming shifts replace the existing collection rather than being merged into
            // it, so shifts left out of the request are no longer attached to the day.
            shiftDayRange.ShiftRanges = request.Shifts.Select(shift => new CenterServiceShiftDays()
            {
                From = shift.From,
                To = shift.To,
            }).ToList();
        }
        // One save commits either the new row or the replaced shifts.
        await context.SaveChangesAsync();
    }

    public async Task<List<DoctorListQueueResponse>> GetServicesForReserveTime(GetServicesForReserveTimeParams request)
    {
        var centerInfo = httpContext.GetCenterId();
        // Lists active providers for a service detail. The gender filter applies only when the
        // service detail is a doctor; otherwise every gender passes.
        return await context.ReserveTimeServiceDoctors.FilterCenter(centerInfo)
            .Include(x => x.ServiceDetail).ThenInclude(x => x.Users).ThenInclude(x => x.ServiceReserveSetup)
            .ThenInclude(x => x.CenterServiceShiftRanges)
            .Where(x => x.ServiceDetailId == request.ServiceDetailId && x.Active.Value == true &&
                        (x.ServiceDetail.IsDoctor == true ? x.ServiceDetail.Users.Gender == request.GenderId : true))
            .Select(x => new DoctorListQueueResponse
            {
                Id = x.Id,
                ReserveDayCount = x.ReserveDayCount,
                UserTitle = x.ServiceDetail.Users.FirstName + " " +
                            x.ServiceDetail.Users.LastName,
                ServiceDetail = new()
                {
                    UserImage = x.ServiceDetail.Users.UserImage.GetPicUrl(x.ImageUpdatedOn),
                    ServiceDetailId = request.ServiceDetailId
                },
                DayRanges = x.ServiceDetail.Users.ServiceReserveSetup.CenterServiceShiftRanges.Where(x => x.Date.Date >= request.From.Date && x.Date.Date <= request.To.Date).Select(x => x.Date.Date).ToList(),
                TreatmentPeriods = x.ServiceDetail.Users.TreatmentPeriods.Where(tp => tp.FromDate <= request.To.Date && tp.ToDate >= request.From.Date).Select(tp => new DoctorListQueueResponse.TreatmentPeriodsDto()
                {
                    start = tp.FromDate.Date,
                    end = tp.ToDate.Date,
                    title = tp.Title
                }).ToList()
            })
            .ToListAsync();
    }

    public async Task<GetCenterServiceReserveTimesResponse> GetCenterServiceReserveTimes(GetCenterServiceReserveTimesParams request)
    {
        var centerInfo = httpContext.GetCenterId();
        // Local time including the time of day. Days are compared at midnight, so the current day
        // itself fails toDay <= date (for example, 00:00 < 09:15) and gets hasReserve false.
        var toDay = DateTime.Now;
        // The window spans 30 days counting From itself. For example, From on the 1st gives upTo
        // on the 30th.
        var upTo = request.From.AddDays(30 - 1);
        var shiftRange = await context.CenterServiceShiftRanges.FilterCenter(centerInfo)
                                .Where(x => x.CenterServiceReserveSetupId == request.CenterServiceReserveSetupId)
                                .Include(x => x.CenterServiceReserveSetup)
                                .Include(x => x.ShiftRanges)
                                .Select(x => new
                                {
                                    x.Date,
                                    x.CenterServiceReserveSetup.ServiceDetailId,
                                    ShiftRange = x.ShiftRanges.Select(sr => new TimeSpan(sr.From, sr.From % 1 * 60, 0)).ToList()
                                })
                                .Distinct()
                                .ToListAsync();
        var centerSetting = await GetCenterSettingAsync();
        // The helper fetches only bookings dated request.From, so days other than From show empty
        // placeholder slots.
        var queueResponse = await GetCenterServiceReserveQueuesAsync(request);
        var centerServiceReserveTimeResponse = new List<CenterServiceReserveTimeResponse>();
        foreach (var item in shiftRange.GroupBy(x => x.Date))
        {
            var day = new CenterServiceReserveTimeResponse()
            {
                My_Day = item.Key.ToMyDay()
            };

            foreach (var time in item.SelectMany(x => x.ShiftRange))
            {
                var currentTime = time;
                // Bookings are matched to a slot by both date and time. A slot with no booking
                // still gets one placeholder entry, with Id 0 and no guest, so the time is
                // displayed.
                var response = queueResponse.Where(x => x.Date == item.Key.Date && x.Time == currentTime).ToList();
                if (!response.Any())
                    response.Add(new DoctorReserveTime { Date = item.Key.Date, Time = currentTime });

                day.ReserveTimes.Add(new ReserveTimeResponse()
                {
                    Time = currentTime.ToString(@"hh\:mm"),
                    hasReserve = toDay <= item.Key.Date && upTo >= item.Key.Date ? true : false,
                    ReceptionAndQueues = response.Select(x => new ReserveTimeResponse.ReceptionAndQueueTimeResponse()
                    {
                        ReserveTimeId = x.Id,
                        ReceptionId = x.PatientId.HasValue ? null : x.Id,
                        QueueTitle = $"نوبت برای {x.GuestFirstName} {x.GuestLastName}",
                        QueueTitle2 = $"{x.GuestFirstName} {x.GuestLastName}",
                        ReceptionTitle = x.IsArrived == true ? $"پذیرش شده{Environment.NewLine}{x.GuestFirstName} {x.GuestLastName}" : null,
                        Description = description(x),
                        BgColor = x.IsArrived == true ? "#047c21" : "#80ad82",
                        IconSrc = x.IsArrived == true ? "/Holo-UIDesign/OPDService/Image/GreenIcon.png" : "none"
                    }).ToList()
                });

                // This local function captures item and currentTime from the current iteration, so
                // it must stay inside the inner loop.
                string description(DoctorReserveTime x)
                {
                    if (x.IsArrived == true)
                        return $"پذیرش شده {NewLine()} بیمار : {x.GuestFirstName} {x.GuestLastName} {NewLine()} شماره نوبت : {x.ServiceNumber} {NewLine()} زمان پذیرش : {x.CreatedOn?.ToMyDateDashTimeTsql()} {NewLine()} تاریخ و ساعت : {item.Key.Date.ToMyDateDashTimeTsql()} - {currentTime.ToShortTime()}";
                    else
                        return $"نوبت مطب {NewLine()} بیمار : {x.GuestFirstName} {x.GuestLastName} {NewLine()} تاریخ و ساعت : {item.Key.Date.ToMyDateDashTimeTsql()} - {currentTime.ToShortTime()}";

                }
            }
            centerServiceReserveTimeResponse.Add(day);

        }

        return new GetCenterServiceReserveTimesResponse
        {
            PostionTemplatViewModels = centerServiceReserveTimeResponse.OrderByDescending(x => x.ReserveTimes.Count).Take(30).ToList()
        };
    }

    public async Task<GetCenterServiceReserveTimeResponse> GetCenterServiceReserveTime(GetCenterServiceReserveTimeParams request)
    {
        var centerInfo = httpContext.GetCenterId();
        var shiftDayRange = await context.CenterServiceShiftRanges.FilterCenter(centerInfo)
                                .Where(x => x.Date.Date == request.Date.Date && x.CenterServiceReserveSetupId == request.CenterServiceReserveSetupId)
                                .Include(x => x.CenterServiceReserveSetup)
                                .ThenInclude(x => x.ServiceDetail)
                                .Include(x => x.ShiftRanges)
                                .FirstOrDefaultAsync() ?? throw new VelraNo.Application.Exceptions.BadRequestException("شیفت کاری با مشخصات ارسال شده یافت نشد");

        var centerSetting = await GetCenterSettingAsync();
        var queueResponse = await GetCenterServiceReserveQueuesAsync(new GetCenterServiceReserveTimesParams
        {
            From = request.Date.Date,
            CenterServiceReserveSetupId = request.CenterServiceReserveSetupId,
            ServiceDetailId = shiftDayRange.CenterServiceReserveSetup.ServiceDetailId,
            CurrentPage = 1,
            ItemsPerPage = 1
        });

        var timeRanges = new List<CenterServiceReserveTimeDetailResponse>();
        // A missing shift collection is treated as having no shifts.
        foreach (var item in shiftDayRange.ShiftRanges ?? [])
        {
            var reserveResult = queueResponse.Select(course =>
            {
                // The start time is the day at midnight, plus the shift's From in hours, plus the
                // booking time in minutes. For example, From 8 with a booking time of 00:30 gives
                // 08:30.
                DateTime StartTime = shiftDayRange.Date.Date.AddHours(item.From).AddMinutes(course.Time.GetValueOrDefault().TotalMinutes);
                return new CenterServiceReserveTimeDetailResponse
                {
                    IsActive = true,
                    PatientId = null,
                    Description = null,
                    Duration = ((int)(DateTime.Now - StartTime).TotalMinutes) <= 0 ? "" : (DateTime.Now - StartTime).ToFormat(),
                    GuestFirstName = null,
                    GuestLastName = null,
                    Id = 0,
                    Time = course.Time.GetValueOrDefault()
                };
            }).ToList();
            // Only the first entry for each Time is kept across all shifts, so a later shift
            // cannot add a duplicate time.
            timeRanges = timeRanges.Union(reserveResult.Where(x => !(timeRanges.Select(x => x.Time).ToList()?.Contains(x.Time) ?? false))).ToList();
        }
        return new GetCenterServiceReserveTimeResponse
        {
            ServiceDetailId = shiftDayRange.CenterServiceReserveSetup.ServiceDetailId,
            Users = shiftDayRange.CenterServiceReserveSetup.ServiceDetail.Users,
            ItemCount = centerSetting?.ItemCount ?? 1,
            Duration = centerSetting?.Duration ?? 15,
            CenterServiceReserveTimeDays = [new(request.CenterServiceReserveSetupId, request.Date, request.Date.ToMyDayFullName(), timeRanges)]
        };
    }

    /// <summary>
    /// Cancels every booking of the centre on the given date that has a service detail, across all
    /// providers.
    /// </summary>
    public async Task CancelReserveTimeAsync(DateTime requestDate)
    {
        var centerInfo = httpContext.GetCenterId();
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

        // This is all-or-nothing: a single admitted booking blocks cancellation of the whole day,
        // and nothing is deleted.
        if (reserveTimeQueue.SelectMany(x => x.Receptions).Any())
            throw new BadRequestException("نوبت هایی که منجر به پذیرش شده اند قابل حذف نمی باشند");

        // Bookings created by a treatment period are managed from that feature, so any one of them
        // blocks the whole day.
        if (reserveTimeQueue.Any(x => x.TreatmentPeriodId != null))
            throw new BadRequestException("  نوبت هایی که از طریق طول درمان ایجاد شده اند تنها از همان بخش قابل حذف و یا ویرایش می باشند");

        // The deletion is committed before any SMS is sent. A failure while sending does not
        // restore the bookings, and the exception reaches the caller after the deletion.
        context.DoctorReserveTimes.RemoveRange(reserveTimeQueue);
        await context.SaveChangesAsync();
        if (centerSetting.SendSmsCancelQueue)
        {
            var centerName = centerSetting.GetCenterName();
            // Patients without an SMS phone number are skipped.
            foreach (var item in reserveTimeQueue.Where(item => !string.IsNullOrEmpty(item?.Patient?.SmsPhone)).ToList())
                await smsService.SendWithPatternAsync(new()
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = item.Patient.SmsPhone,
                    PatternType = AppEnums.SmsPatternType.DeleteReserveTime,
                    PatternValues = [requestDate.ToJalaliDate(), centerName]
                });
            // Scheduled reminders are removed only when cancellation SMS is enabled in the centre
            // settings.
            foreach (var item in reserveTimeQueue.Where(x => x.ReminderSmsId != null).ToList())
                try
                {
                    // Failures are swallowed so that one reminder that cannot be deleted does not
                    // stop the others or fail the request.
                    await smsService.DeleteScheduledSmsAsync(item.ReminderSmsId!.Value);
                }
                catch
                {

                }
        }
    }

    /// <summary>
    /// Deletes one booking by id within the current centre. It is blocked when the booking was
    /// admitted or came from a treatment period.
    /// </summary>
    public async Task DeleteReserveTimeAsync(int id)
    {
        var centerInfo = httpContext.GetCenterId();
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

        // Settings are read after the deletion is saved, so an exception here leaves the booking
        // already removed.
        var centerSetting = await GetCenterSettingAsync();
        if (centerSetting.SendSmsCancelQueue)
        {
            await smsService.SendWithPatternAsync(new()
            {
                ClinicId = centerSetting.ClinicId,
                OfficeId = centerSetting.OfficeId,
                Mobile = queue.Patient.SmsPhone,
                PatternType = AppEnums.SmsPatternType.DeleteReserveTime,
                PatternValues = [queue.Date.ToJalaliDate(), centerSetting.GetCenterName()]
            });
            if (queue.ReminderSmsId != null)
                try
                {
                    // A failure to delete the reminder is ignored; the booking is already gone at
                    // this point.
                    await smsService.DeleteScheduledSmsAsync(queue.ReminderSmsId!.Value);
                }
                catch
                {

                }
        }
    }

    /// <summary>
    /// Throws when the current centre has no settings row, so callers may use the result without a
    /// null check.
    /// </summary>
    async Task<CenterSetting> GetCenterSettingAsync()
    {
        var centerInfo = httpContext.GetCenterId();
        var center = await context.CenterSettings.FilterCenter(centerInfo)
                            .Include(x => x.Clinic)
                            .Include(x => x.Office)
                            .FirstOrDefaultAsync();
        if (center == null)
            throw new BadRequestException("مرکز فعالی وجود ندارد");
        return center;
    }

    /// <summary>
    /// Returns bookings for a single service detail on the single date request.From; the other
    /// request fields are not used.
    /// </summary>
    async Task<List<DoctorReserveTime>> GetCenterServiceReserveQueuesAsync(GetCenterServiceReserveTimesParams request)
    {
        var centerInfo = httpContext.GetCenterId();
        var reserveTimeQueues = await context.DoctorReserveTimes.FilterCenter(centerInfo)
                                .Include(x => x.Receptions)
                                .Include(x => x.Patient)
                                .ThenInclude(x => x.User)
                                .Where(x => x.ServiceDetailId == request.ServiceDetailId && x.Date.Date == request.From.Date)
                                .ToListAsync();
        return reserveTimeQueues;
    }

    /// <summary>
    /// Builds the day and slot skeleton for a setup without any booking data, and returns it
    /// together with the centre, the current time and the end of the 30-day window.
    /// </summary>
    private async Task<(BaseCenterDto centerInfo, DateTime toDay, DateTime upTo, List<CenterServiceReserveTimeResponse> timetable)> GetCenterServiceReserveTimesInternalAsync(GetCenterServiceReserveTimesParams request)
    {
        var centerInfo = httpContext.GetCenterId();
        var toDay = DateTime.Now;
        var upTo = request.From.AddDays(30 - 1);
        var shiftRange = await context.CenterServiceShiftRanges.FilterCenter(centerInfo)
                                .Where(x => x.CenterServiceReserveSetupId == request.CenterServiceReserveSetupId)
                                .Include(x => x.CenterServiceReserveSetup)
                                .Include(x => x.ShiftRanges)
                                .Select(x => new
                                {
                                    x.Date,
                                    x.CenterServiceReserveSetup.ServiceDetailId,
                                    ShiftRange = x.ShiftRanges.Select(sr => new
                                    {
                                        Time = new TimeSpan(sr.From, sr.From % 1 * 60, 0)
                                    })
                                })
                                .ToListAsync();

        var centerServiceReserveTimeResponse = new List<CenterServiceReserveTimeResponse>();
        foreach (var item in shiftRange.GroupBy(x => x.Date))
        {
            var day = new CenterServiceReserveTimeResponse()
            {
                My_Day = item.Key.ToMyDay()
            };

            foreach (var time in item.SelectMany(x => x.ShiftRange))
            {
                day.ReserveTimes.Add(new ReserveTimeResponse()
                {
                    Time = time.Time.ToString(@"hh\:mm")
                });
            }
            centerServiceReserveTimeResponse.Add(day);
        }
        return (centerInfo: centerInfo, toDay: toDay, upTo: upTo, timetable: centerServiceReserveTimeResponse);
    }
}
