/*
 * Lists a doctor's bookable visit times over a short run of days and stores bookings made against
 * them. GetDoctorReserveTimeV2Async loads the centre settings and the doctor, then sets a window
 * of days that ends on the requested date. For each day it checks blocking and capacity, cuts the
 * working hours into visit-length slots, and marks each slot as bookable or not.
 * ReserveTimeV2Async calls that method for the current slots and checks the request against them.
 * It then schedules an optional reminder SMS, adds one DoctorReserveTime per requested time, saves
 * once, logs, and may send a confirmation SMS. The other two public entry points throw at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AutoMapper;
using DNTPersianUtils.Core;
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.CustomId;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;

namespace VelraNo.Infrastructure.Services
{
    /// <summary>
    /// تایم نوبت ها این سرویس برای  بررسی این و ذخیره  می باشد
    /// </summary>
    public partial class ReserveTimeService : IReserveTimeService, IScopedDependency
    {
        /// <summary>
        /// The shared context serves every query here; bookings added in ReserveTimeV2Async are
        /// written only by its single SaveChangesAsync call.
        /// </summary>
        private readonly ApplicationDbContext _context;
        /// <summary>
        /// Receives one log entry per successful booking call, written after the save succeeds.
        /// </summary>
        private readonly IAlbenorLogService _log;
        /// <summary>
        /// Schedules the reminder SMS, cancels it when the save fails, and sends the confirmation
        /// pattern SMS.
        /// </summary>
        private readonly ISmsService _smsService;
        private readonly IMapper _mapper;
        private readonly ICenterSettingService _centerSettingService;
        /// <summary>
        /// Gives the current centre when callers pass no centre info.
        /// </summary>
        private readonly ICenterService _centerService;
        private readonly IUserService _userService;
        /// <summary>
        /// Assigns a custom id to a patient newly linked to the centre in the IxlaLix path.
        /// </summary>
        private readonly ICustomIdService _customIdService;
        private readonly IHostService _hostService;

        /// <summary>
        /// Stores the injected collaborators and does no other work, so the service holds no state
        /// of its own beyond them.
        /// </summary>
        public ReserveTimeService(ApplicationDbContext context, IAlbenorLogService log, ISmsService smsService, IMapper mapper,
            ICenterSettingService centerSettingService, ICenterService centerService, IUserService userService, ICustomIdService customIdService,
            IHostService hostService)
        {
            _context = context;
            _log = log;
            _smsService = smsService;
            _mapper = mapper;
            _centerSettingService = centerSettingService;
            _centerService = centerService;
            _userService = userService;
            _customIdService = customIdService;
            _hostService = hostService;
        }

        #region new version

        /// <summary>
        /// تایم نوبت های یک مرکز و پزشک خاص ( پشرفته  )
        /// </summary>
        /// <param name="request">پارامتر های درخواست</param>
        /// <returns>فهرست تایم های نوبت ها</returns>
        public async Task<GetDoctorReserveTimeResponse> GetDoctorReserveTimeV2Async(GetDoctorReserveTimeParamsV2 request, BaseCenterDto centerInfo = null)
        {
            // Without a passed centre, the current one from ICenterService is used;
            // ReserveTimeV2Async passes the centre it already resolved, so the listing and the
            // booking refer to the same centre.
            if (centerInfo == null) centerInfo = _centerService.GetCenterId();
            // The settings supply HoursLimitRequest and TimeBetweenTwoVisit below, so the request
            // is rejected when none exist for the centre.
            var centerSetting = await GetCenterSettingAsync(centerInfo);
            if (centerSetting == null) throw new BadRequestException();

            // The doctor is loaded only to confirm the id exists; tracking is off because nothing
            // on it is changed.
            var doctor = await _context.Doctors.Include(x => x.User).AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.DoctorId);
            if (doctor == null) throw new BadRequestException();

            // A given shift range id overrides any InputDate from the caller with that range's
            // Date, so the whole window is built around the range's day.
            if (request.CenterDoctorShiftRangeId != null)
            {
                var centerDoctorShiftRange = await _context.CenterDoctorShiftRanges.AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.CenterDoctorShiftRangeId);
                if (centerDoctorShiftRange == null) throw new BadRequestException();
                request.InputDate = centerDoctorShiftRange.Date;
            }
            // diffDay is how many days before InputDate the window starts; the loop below walks
            // from that start up to InputDate inclusive, so diffDay 2 yields three days.
            var diffDay = 2;
            DateTime dtMin;
            if (request.InputDate == null)
            {
                // With no input date, the earliest moment is now plus HoursLimitRequest plus one
                // second. Example: a limit of 0 gives now+1s, which is not past now+1h, so diffDay
                // stays 2. A limit of 5 passes that test, so diffDay becomes 3 and InputDate is
                // three days after now+5h.
                dtMin = DateTime.Now.AddHours(centerSetting.HoursLimitRequest).AddMilliseconds(1000);
                if (dtMin > DateTime.Now.AddHours(1))
                {
                    diffDay = 3;
                }
                request.InputDate = dtMin.AddDays(diffDay);
            }
            else
            {
                // With a given date and a limit above one hour, the request is refused when the
                // window start is today and today's midnight plus the limit is still ahead of now.
                // Example: with a limit of 8, the window start is today's midnight+8h, which is
                // 08:00. A call at 06:00 is refused and a call at 09:00 passes.
                if (centerSetting.HoursLimitRequest > 1)
                {
                    var date = request.InputDate.Value.AddDays(diffDay * -1);
                    if (date.Date == DateTime.Now.Date && date.Date.AddHours(centerSetting.HoursLimitRequest) > DateTime.Now)
                    {
                        throw new BadRequestException("دسترسی به این بازه زمانی برای رزرو نوبت مقدور نمی باشد");
                    }
                }

                // With an input date the window starts at midnight two days earlier, so it covers
                // InputDate minus 2 through InputDate.
                dtMin = request.InputDate.Value.AddDays(diffDay * -1).Date;
            }

            // The lists start empty so special dates and one entry per processed day can be
            // appended.
            var response = new GetDoctorReserveTimeResponse()
            {
                SpecialDates = new List<DateTime>(),
                Days = new List<DoctorReserveTimeDay>()
            };

            #region ثبت فهرست تاریخ های ویژه پزشک

            // Special dates are filtered by active flag and doctor only, not by centre. Each range
            // is expanded one day at a time with both ends included, so 1st to 3rd adds three
            // dates, and a DateTo before DateFrom adds none.
            var lstCenterSpecialDate = await _context.CenterSpecialDates.Where(x => x.IsActive == true && x.DoctorId == request.DoctorId)
                .Select(x => new { x.DateFrom, x.DateTo }).ToListAsync();

            foreach (var item in lstCenterSpecialDate)
            {
                for (var date = item.DateFrom; date <= item.DateTo; date = date.AddDays(1))
                {
                    response.SpecialDates.Add(date);
                }
            }

            #endregion

            // minTimeStart is set only when the limit is positive and DateHasPass returns true for
            // InputDate. It is the time of day of now plus the limit, which wraps past midnight:
            // now 22:00 with a 3-hour limit gives 01:00. Slots that start earlier are dropped or
            // disabled below.
            TimeSpan? minTimeStart = centerSetting.HoursLimitRequest > 0 && DateTime.Now.DateHasPass(request.InputDate)
                ? DateTime.Now.AddHours(centerSetting.HoursLimitRequest).TimeOfDay
                : null;

            #region بروز رسانی و آماده سازی مدل های ورودی

            // The clamp keeps minTimeStart within one day; a TimeOfDay such as 23:59:30 becomes
            // 23:59 so that the slot comparisons stay inside the day.
            if (minTimeStart != null)
            {
                if (minTimeStart < new TimeSpan(0))
                {
                    minTimeStart = new TimeSpan(0);
                }
                else if (minTimeStart > new TimeSpan(23, 59, 0))
                {
                    minTimeStart = new TimeSpan(23, 59, 0);
                }
            }


            // The slot length defaults to the centre's TimeBetweenTwoVisit and is replaced by the
            // shift range's TimeBetweenTwoAppointments when the range sets one. The range is read
            // again here rather than reused from the lookup above.
            var visitTime = centerSetting.TimeBetweenTwoVisit;
            if (request.CenterDoctorShiftRangeId != null)
            {
                var centerDoctorShiftRange = await _context.CenterDoctorShiftRanges.AsNoTracking().FirstOrDefaultAsync(x => x.Id == request.CenterDoctorShiftRangeId);
                if (centerDoctorShiftRange?.TimeBetweenTwoAppointments != null)
                {
                    visitTime = centerDoctorShiftRange.TimeBetweenTwoAppointments.Value;
                }
            }

            #endregion

            // dtMin itself is advanced, so each pass handles one calendar day from the window
            // start up to InputDate inclusive.
            for (; dtMin <= request.InputDate; dtMin = dtMin.AddDays(1))
            {
                #region بررسی وضعیت امکان ثبت نوبت و فراگیر بودن

                var center = centerInfo;

                // A fresh query object per day carries the centre ids and the date, plus either
                // the doctor id (doctor mode) or the shift range id (shift-range mode), never
                // both.
                CenterDayOfWeekForQueueDto centerDayOfWeek = new CenterDayOfWeekForQueueDto() { ClinicId = center.ClinicId, OfficeId = center.OfficeId, Date = dtMin };
                if (request.CenterDoctorShiftRangeId == null)
                {
                    centerDayOfWeek.DoctorId = request.DoctorId;
                }
                else
                {
                    centerDayOfWeek.CenterDoctorShiftRangeId = request.CenterDoctorShiftRangeId;
                }

                // GetIsBlockedQueueByDay builds raw SQL over CenterDayOfWeeks. Any returned row
                // means the day is blocked, so it gets a single disabled placeholder entry and the
                // loop moves to the next date.
                var isBlockDayQuery = GetIsBlockedQueueByDay(centerDayOfWeek);
                var isBlockDay = _context.CenterDayOfWeeks.FromSql(isBlockDayQuery).Any();
                if (isBlockDay)
                {
                    response.Days.Add(new DoctorReserveTimeDay()
                    {
                        Date = dtMin,
                        ReserveTimes = new List<CreateDoctorQueueResponse>() { new CreateDoctorQueueResponse() { EnableReserve = false } }
                    });
                    continue;
                }

                #endregion

                #region be dalil inke doctor dar an  tarikh shift naodarad

                // These defaults put the end one day before the start; only the shift-range data
                // below overwrites them with a real span on dtMin.
                PersianDateTime startPerDt = new PersianDateTime();
                PersianDateTime endPerDt = new PersianDateTime().AddDays(-1);

                // isAvall means the day still has booking capacity, exsitDtq means a queue entry
                // or shift range was found, and eachVisitTime is the visit length in minutes used
                // by the shift-range slot loops.
                bool isAvall = false;
                bool exsitDtq = false;
                double eachVisitTime = 0;
                ShiftRange shiftRange = null;
                if (request.CenterDoctorShiftRangeId == null)
                {
                    #region بر اساس زمانهای عادی

                    // In doctor mode the span runs from the start of the first range to the end of
                    // the last, both picked by ordering on ShiftRange. Example: ranges 08:00-12:00
                    // and 16:00-20:00 give 08:00-20:00 on dtMin.
                    if (centerDayOfWeek.ShiftRanges.Count > 0)
                    {
                        var firstShiftRange = centerDayOfWeek.ShiftRanges.OrderBy(c => c.ShiftRange).First();
                        var lastShiftRange = centerDayOfWeek.ShiftRanges.OrderBy(c => c.ShiftRange).Last();
                        startPerDt = new PersianDateTime(dtMin.Date + firstShiftRange.StartTime);
                        endPerDt = new PersianDateTime(dtMin.Date + lastShiftRange.EndTime);
                    }

                    // The doctor takes reserve times on a date of his shift ranges there, while his
                    // active bookings of that date stay under the day's capacity.
                    var doctorQueue = centerDayOfWeek.ShiftRanges.Count > 0 ? centerDayOfWeek.CenterDoctorShiftRange : null;
                    exsitDtq = doctorQueue != null;
                    //پزشک در آن تاریخ تمایل به نوبت دهی داشته باشد 
                    if (doctorQueue != null && _context.DoctorReserveTimes.Refine().FilterCenter(centerInfo).Where(x =>
                            x.Date == dtMin.Date && x.DoctorId == request.DoctorId && x.IsActive == true).Count() < doctorQueue.DailyCapacity)
                    {
                        isAvall = true;
                        // The visit length comes from the queue entry in minutes, so 00:15 gives
                        // 15.0.
                        eachVisitTime = (doctorQueue != null) ? doctorQueue.TimeBetweenTwoAppointments.TotalMinutes : centerDayOfWeek.Day.TimeBetweenTwoVisit.TotalMinutes;
                    }
                    else
                    {
                        // Days with no queue entry, or whose active bookings already reach
                        // DailyCapacity, get one disabled placeholder and are skipped.
                        response.Days.Add(new DoctorReserveTimeDay()
                        {
                            Date = dtMin,
                            ReserveTimes = new List<CreateDoctorQueueResponse>()
                            {
                                new CreateDoctorQueueResponse()
                                    { EnableReserve = false }
                            }
                        });
                        continue;
                    }

                    #endregion
                }
                else
                {
                    #region center doctor shift range

                    // In shift-range mode a missing centre ends the whole call with null instead
                    // of a response, so any days gathered so far are discarded.
                    if (centerInfo == null)
                    {
                        return null;
                    }

                    // The day's shift ranges are searched for the requested range id; the first
                    // match is used.
                    shiftRange = centerDayOfWeek.ShiftRanges.FirstOrDefault(x => x.CenterDoctorShiftRangeId == request.CenterDoctorShiftRangeId);
                    if (request.CenterDoctorShiftRangeId != null)
                    {
                        exsitDtq = shiftRange != null;
                        //پزشک در آن تاریخ تمایل به نوبت دهی داشته باشد 
                        if (shiftRange != null)
                        {
                            // In shift-range mode, active and not-deleted bookings for this date
                            // and shift range are counted against the range's capacity. The
                            // day is open only while that count is below the limit.
                            if (_context.DoctorReserveTimes.Refine().Where(x =>
                                    x.Date == dtMin.Date && x.CenterDoctorShiftRangeId == request.CenterDoctorShiftRangeId &&
                                    x.IsActive == true && (x.IsDelete == null || x.IsDelete == false)).Count() <
                                shiftRange.CapacityPerShift)
                            {
                                // A full range leaves isAvall false without skipping the day, so
                                // its slots are still listed below but none of them is enabled in
                                // the chunking branch.
                                isAvall = true;
                            }
                        }
                        else
                        {
                            // A requested range that is absent from the day's ranges produces a
                            // disabled placeholder, and the day is skipped.
                            response.Days.Add(new DoctorReserveTimeDay()
                            {
                                Date = dtMin,
                                ReserveTimes = new List<CreateDoctorQueueResponse>()
                                {
                                    new CreateDoctorQueueResponse()
                                        { EnableReserve = false }
                                }
                            });
                            continue;
                        }
                        // The span and the visit length come from the matched range, so slot
                        // cutting below follows that range's own hours and spacing.
                        startPerDt = new PersianDateTime(dtMin.Date + shiftRange.StartTime);
                        endPerDt = new PersianDateTime(dtMin.Date + shiftRange.EndTime);

                        eachVisitTime = shiftRange.TimeBetweenTwoAppointments.TotalMinutes;
                    }
                    #endregion
                }

                #endregion

                // The times are placed on one fixed date so that overlap checks compare only time
                // of day, whatever the real date.
                DateTimeRange dayRange = null;
                if (request.CenterDoctorShiftRangeId == null)
                {
                    //امکان ارسال برای تمام بازه های زمانی وجود دارد زیرا زمان ابتدا و انتها دارد .. /* Day */
                    dayRange = new DateTimeRange(new DateTime(2000, 1, 1, centerDayOfWeek.Day.StartTime.Hours,
                        centerDayOfWeek.Day.StartTime.Minutes, 0),
                    new DateTime(2000, 1, 1, centerDayOfWeek.Day.EndTime.Hours, centerDayOfWeek.Day.EndTime.Minutes,
                        0));
                }
                else
                {
                    //امکان ارسال برای تمام بازه های زمانی وجود دارد زیرا زمان ابتدا و انتها دارد .. /* center doctor shift range */
                    dayRange = new DateTimeRange(new DateTime(2000, 1, 1, shiftRange.StartTime.Hours,
                        shiftRange.StartTime.Minutes, 0),
                    new DateTime(2000, 1, 1, shiftRange.EndTime.Hours, shiftRange.EndTime.Minutes,
                        0));
                }

                // Each bookable day starts empty and takes its MaxReserveForDay from the day's Day
                // record, whatever branch then fills its slots.
                var day = new DoctorReserveTimeDay()
                {
                    Date = dtMin,
                    ReserveTimes = new List<CreateDoctorQueueResponse>()
                };
                day.MaxReserveForDay = centerDayOfWeek.Day.MaxReserveForDay;

                // Slots are cut from this span only when IsEventuallyRange holds; otherwise the
                // Days and ShiftRanges fallbacks below are tried in that order.
                var timeRange = new TimeRange(startPerDt, endPerDt);

                if (timeRange.IsEventuallyRange)
                {
                    // Two chunkings are made: one of plain visitTime and one of visitTime plus 30
                    // minutes. With 15-minute visits the second yields 45-minute chunks, so it has
                    // fewer start times across the same span.
                    IEnumerable<TimeVisit> times = timeRange.MakeChunksWithEach(visitTime).Select(c => new TimeVisit(c.StartTime, c.EndTime)).ToList();

                    //اضافه کردن یک روز بعد از آخرین ساعت که 30 دقیقه بین ساعت آخر و ایمن است
                    IEnumerable<TimeVisit> timesPlus = timeRange.MakeChunksWithEach(TimeSpan.FromMinutes(visitTime.TotalMinutes + 30)).Select(c => new TimeVisit(c.StartTime, c.EndTime)).ToList(); ;
                    List<TimeVisit> times02 = new List<TimeVisit>();
                    // With a start limit, the list comes from the longer chunks and keeps only
                    // starts at or after minTimeStart; without one, every plain-length chunk is
                    // kept.
                    if (minTimeStart != null)
                    {
                        times02 = timesPlus.Where(r => r.StartTime >= minTimeStart)
                            .ToList();
                    }
                    else
                    {
                        times02 = times.ToList();
                    }

                    bool isGGay = false;
                    foreach (TimeVisit itx in times02)
                    {
                        // isGGay marks a slot that starts before minTimeStart and is reset for
                        // each later one; a marked slot is listed but disabled.
                        if (minTimeStart != null)
                        {
                            if (itx.StartTime < minTimeStart)
                            {
                                isGGay = true;
                            }
                            else if (itx.StartTime >= minTimeStart)
                            {
                                isGGay = false;
                            }
                        }

                        // The slot time is rebuilt on the loop date from the chunk's hour and
                        // minute, with seconds dropped. The slot is enabled only when the day has
                        // capacity, the visit overlaps dayRange, and the slot is not marked early.
                        day.ReserveTimes.Add(new CreateDoctorQueueResponse()
                        {
                            ClinicId = centerInfo.ClinicId,
                            OfficeId = centerInfo.OfficeId,
                            DateTime = new DateTime(dtMin.Year, dtMin.Month, dtMin.Day,
                                itx.StartTime.TimeOfDay.Hours, itx.StartTime.TimeOfDay.Minutes, 0),

                            ReserveDate = new DateTime(),
                            ReservePatientFullName = "",
                            EnableReserve = isAvall && itx.Visit.IsOverlappedWith(dayRange) && !isGGay
                        });

                    }
                    response.Days.Add(day);
                }
                else if (centerDayOfWeek.Days != null)
                {
                    // In this fallback each entry in Days is cut into slots on its own. Enabling
                    // compares the entry's whole range with dayRange, so every slot of one entry
                    // shares the same flag.
                    foreach (var item in centerDayOfWeek.Days)
                    {
                        var dayRange02 = new DateTimeRange(new DateTime(2000, 1, 1, item.StartTime.Hours,
                            item.StartTime.Minutes, 0),
                        new DateTime(2000, 1, 1, item.EndTime.Hours, item.EndTime.Minutes,
                            0));

                        //امکان ارسال برای تمام بازه های زمانی وجود دارد زیرا زمان ابتدا و انتها دارد ..
                        if (dayRange02.IsEventuallyRange)
                        {
                            PersianDateTime DayStartPerDt = new PersianDateTime(dtMin.Date + item.StartTime);
                            PersianDateTime DayEndPerDt = new PersianDateTime(dtMin.Date + item.EndTime);
                            TimeRange DayTimeRange = new TimeRange(DayStartPerDt, DayEndPerDt);

                            if (DayTimeRange.IsEventuallyRange)
                            {
                                // Plain MakeChunks with visitTime is used here, and only starts at
                                // or after minTimeStart are listed.
                                foreach (TimeVisit itx in DayTimeRange.MakeChunks(visitTime)
                                             .Select(c => new TimeVisit(c.StartTime, c.EndTime)).ToList().Where(r => r.StartTime >= minTimeStart))
                                {
                                    day.ReserveTimes.Add(new CreateDoctorQueueResponse()
                                    {
                                        ClinicId = centerInfo.ClinicId,
                                        OfficeId = centerInfo.OfficeId,
                                        DateTime = new DateTime(dtMin.Year, dtMin.Month, dtMin.Day,
                                            itx.StartTime.TimeOfDay.Hours, itx.StartTime.TimeOfDay.Minutes, 0),

                                        ReserveDate = new DateTime(),
                                        ReservePatientFullName = "",
                                        EnableReserve = isAvall && dayRange02.IsOverlappedWith(dayRange)
                                    });

                                }
                            }
                        }
                    }
                    response.Days.Add(day);
                }
                else if (centerDayOfWeek.ShiftRanges != null)
                {

                    // In the last fallback each shift range is placed on the fixed date; diffMin
                    // is its length in minutes, and a negative length becomes 0.
                    foreach (var item in centerDayOfWeek.ShiftRanges)
                    {
                        var sDt = new DateTime(2000, 1, 1, item.StartTime.Hours,
                            item.StartTime.Minutes, 0);
                        var eDt = new DateTime(2000, 1, 1, item.EndTime.Hours, item.EndTime.Minutes,
                            0);
                        var diffMin = (eDt - sDt).TotalMinutes < 0 ? 0 : (eDt - sDt).TotalMinutes;

                        // Because && binds tighter than ||, slots are counted out when both
                        // IsTurnOutRange and MaxReserveForDay are null. They are also counted out
                        // when the range has positive length, the day has capacity and a queue
                        // entry exists. Any other case lists the range's slots all disabled.
                        if ((request.IsTurnOutRange == null && item.MaxReserveForDay == null) || diffMin > 0 && isAvall && exsitDtq)
                        {

                            var dayRange02 = new DateTimeRange(sDt, eDt);

                            //امکان ارسال برای تمام بازه های زمانی وجود دارد زیرا زمان ابتدا و انتها دارد ..
                            if (dayRange02.IsEventuallyRange)
                            {
                                //امکان دهی به درصد پیشفرض
                                int maxDiffPercent = 0;
                                //اگر نوبت خروقت داریم و تعداد نوبت مشخص شده باشد
                                if (request.IsTurnOutRange != null)
                                {
                                    if (request.IsTurnOutRange == true && item.MaxReserveForDay != null)
                                    {
                                        maxDiffPercent = item.MaxReserveForDay.Value;
                                    }
                                    //در زمان مراجعه بدون نوبت همیشه وقت برای پزشک می  گذاریم
                                    else if (request.IsTurnOutRange == false && item.MaxNonReserveForDay != null)
                                    {
                                        maxDiffPercent = item.MaxNonReserveForDay.Value;
                                    }
                                }
                                else
                                {
                                    //امکان دهی به تعداد پیشفرض
                                    maxDiffPercent = Convert.ToInt32(Convert.ToInt32(diffMin) / eachVisitTime);
                                    maxDiffPercent = item.MaxReserveForDay == null || item.MaxReserveForDay > maxDiffPercent
                                        ? maxDiffPercent
                                        : item.MaxReserveForDay.Value;
                                }

                                DateTime sDt02 = sDt;
                                // The loop runs until one visit length past the shift end, so one
                                // extra slot starting at the end time is listed; it stops at
                                // midnight, where the time of day would wrap below that limit.
                                while (sDt02.Date == sDt.Date && sDt02.TimeOfDay < eDt.TimeOfDay.Add(new TimeSpan(0, Convert.ToInt32(eachVisitTime), 0)))
                                {
                                    // The counter drops after every slot, so with a count of 3 and
                                    // five slots the first three are enabled and the last two are
                                    // not.
                                    day.ReserveTimes.Add(new CreateDoctorQueueResponse()
                                    {
                                        ClinicId = centerInfo.ClinicId,
                                        OfficeId = centerInfo.OfficeId,
                                        DateTime = new DateTime(dtMin.Year, dtMin.Month, dtMin.Day,
                                            sDt02.TimeOfDay.Hours, sDt02.TimeOfDay.Minutes, 0),

                                        ReserveDate = new DateTime(),
                                        ReservePatientFullName = "",
                                        EnableReserve = maxDiffPercent > 0 ? true : false
                                    });
                                    maxDiffPercent -= 1;

                                    // The step is the visit length rounded by Convert.ToInt32,
                                    // which rounds halves to even, so 12.5 minutes steps by 12.
                                    sDt02 = sDt02.AddMinutes(Convert.ToInt32(eachVisitTime));
                                }
                            }
                        }
                        else
                        {
                            // Ranges that fail the condition still list every slot with the same
                            // stepping and end limit, all disabled, so callers see the times
                            // without being able to book them.
                            var sDt02 = sDt;
                            while (sDt02.Date == sDt.Date && sDt02.TimeOfDay < eDt.TimeOfDay.Add(new TimeSpan(0, Convert.ToInt32(eachVisitTime), 0)))
                            {
                                day.ReserveTimes.Add(new CreateDoctorQueueResponse()
                                {
                                    ClinicId = centerInfo.ClinicId,
                                    OfficeId = centerInfo.OfficeId,
                                    DateTime = new DateTime(dtMin.Year, dtMin.Month, dtMin.Day,
                                        sDt02.TimeOfDay.Hours, sDt02.TimeOfDay.Minutes, 0),

                                    ReserveDate = new DateTime(),
                                    ReservePatientFullName = "",
                                    EnableReserve = false
                                });

                                sDt02 = sDt02.AddMinutes(Convert.ToInt32(eachVisitTime));
                            }

                        }
                    }

                    //کنترل ظرفیت روزانه پزشک
                    if (day.ReserveTimes.Count(x => x.EnableReserve == true) >= centerDayOfWeek.CenterDoctorShiftRange.DailyCapacity)
                    {
                        // When enabled slots reach DailyCapacity, entries are switched off from
                        // index 0 onward, whether or not each was enabled, until the enabled count
                        // is no more than the capacity. Example: 12 enabled and a capacity of 10
                        // means entries are cleared from the front until only 10 enabled remain.
                        var i = 0;
                        while (day.ReserveTimes.Count(x => x.EnableReserve == true) > centerDayOfWeek.CenterDoctorShiftRange.DailyCapacity)
                        {
                            day.ReserveTimes[i].EnableReserve = false;
                            i++;
                        }
                    }
                    response.Days.Add(day);
                }
            }

            // When no day holds an entry with a DateTime set (placeholder entries above set none),
            // the response is replaced by a single day dated now with MaxReserveForDay 0, one
            // disabled entry, and no special dates.
            if (response.Days.Count(e => e.ReserveTimes.Any(ee => ee.DateTime != null)) == 0)
            {
                response = new GetDoctorReserveTimeResponse()
                {
                    SpecialDates = new List<DateTime>(),
                    Days = new List<DoctorReserveTimeDay>()
                    {
                        new DoctorReserveTimeDay()
                        {
                            Date = DateTime.Now,
                            MaxReserveForDay = 0,
                            ReserveTimes = new List<CreateDoctorQueueResponse>()
                            {
                                new CreateDoctorQueueResponse()
                                {
                                    EnableReserve = false
                                }
                            }
                        }
                    }
                };
            }

            return response;
        }
        #endregion

        #region عدم استفاده

        /// <summary>
        /// This entry point is retired and throws on every call; it returns no task.
        /// </summary>
        public Task<List<CreateDoctorQueueResponse>> GetDoctorReserveTimeAsync(GetDoctorReserveTimeParams getDoctorReserveTimeParams)
        {
            throw new BadRequestException("این سرویس از دسترس خارج شده است");
        }

        /// <summary>
        /// Books every time in RequestTimes for one date, for a registered patient or a guest, and
        /// returns the new booking ids. Slots are first fetched through GetDoctorReserveTimeV2Async
        /// so that validation uses the same rules as the listing. All entities are then saved
        /// together in one call.
        /// </summary>
        public async Task<List<int>> ReserveTimeV2Async(ReserveTimeDto reserveTimeDto, BaseCenterDto centerInfo = null, bool createdByIxlaLix = false)
        {
            var lstReserve = new List<DoctorReserveTime>();

            if(centerInfo == null) centerInfo = _centerService.GetCenterId();

            // Passing RequestDate as InputDate makes the listing cover that date and the two days
            // before it, unless a shift range id replaces the date with the range's own Date.
            var doctorTimes = await GetDoctorReserveTimeV2Async(new GetDoctorReserveTimeParamsV2()
            {
                DepartmentId = reserveTimeDto.DepartmentId,
                DoctorId = reserveTimeDto.DoctorId,
                CenterDoctorShiftRangeId = reserveTimeDto.CenterDoctorShiftRangeId,
                InputDate = reserveTimeDto.RequestDate
            }, centerInfo);

            // The settings are read again for the same centre. The listing call above already
            // throws when none exist, so they are present at this point.
            var centerSetting = await GetCenterSettingAsync(centerInfo);

            var centerName = centerSetting.GetCenterName();
            // The patient is null for guest bookings, which is why later uses go through the
            // null-conditional operator.
            var patient = await _context.Patients.Include(x => x.User).AsNoTracking().FirstOrDefaultAsync(x => x.Id == reserveTimeDto.PatientId);

            //گرفتن اسم پزشک جهت ثبت در لاگ
            var doctorFullName = await _context.Doctors.Where(x => x.Id == reserveTimeDto.DoctorId).Select(x => x.User.FirstName + " " + x.User.LastName)
               .FirstOrDefaultAsync();

            // A guest mobile marks the request as internal and forbids a patient id, so one
            // booking never mixes guest and patient data.
            if (string.IsNullOrEmpty(reserveTimeDto.GuestMobile) == false)
            {
                reserveTimeDto.InternalRequest = true;
                if (reserveTimeDto.PatientId != null)
                {
                    throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
                }
            }

            // Without a patient id, all four guest fields are required; an empty string counts as
            // missing.
            if (reserveTimeDto.PatientId == null)
            {
                if (string.IsNullOrEmpty(reserveTimeDto.GuestFirstName) ||
                    string.IsNullOrEmpty(reserveTimeDto.GuestLastName) ||
                    string.IsNullOrEmpty(reserveTimeDto.GuestMobile) ||
                    string.IsNullOrEmpty(reserveTimeDto.GuestNationalCode))
                {
                    throw new BadRequestException("لطفا تمامی اطلاعات بیمار مهمان را بصورت کامل وارد کنید");
                }
            }


            // Validation gets every listed slot across the window as one flat list. It runs before
            // any SMS or entity is created, so a rejected request leaves nothing staged or
            // scheduled.
            await ValidateAddReserveTimeAsync(reserveTimeDto,
                doctorTimes.Days.SelectMany(x => x.ReserveTimes).ToList(), true, centerInfo);

            // Only requests with more than one time share a group id, and a new Guid is drawn
            // while any stored booking already uses it. A single time keeps a null group, and an
            // empty array yields no group and no bookings.
            Guid? groupId = null;
            ////اگر در خواست برای نوبت بیش از یک بازهه باشد
            if (reserveTimeDto.RequestTimes.Length > 1)
            {
                groupId = Guid.NewGuid();
                while (await _context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId))
                {
                    groupId = Guid.NewGuid();
                }
            }

            // Every booking in this call gets the same AmountOfTime from GetDoctorVisitTime for
            // the doctor.
            var visitTime = await GetDoctorVisitTime(reserveTimeDto.DoctorId);

            #region sms

            /*ارسال پیامک نوبت دهی در صورت فعال بودن*/

            int? queueSmsId = null;
            // The reminder needs the setting enabled and a patient SmsPhone, so guests get none.
            // It is timed from the first requested time minus the configured hours: 10:30 with 24
            // hours is sent at 10:30 the day before. A null hours setting makes .Value throw, and
            // an empty RequestTimes fails at index 0.
            if (centerSetting.SendQueueReminderSms == true)
            {
                if (string.IsNullOrEmpty(patient?.SmsPhone) == false)
                {
                    var time = reserveTimeDto.RequestTimes[0];
                    var hours = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore.Value;
                    DateTime queueDateTime = new DateTime(reserveTimeDto.RequestDate.Year, reserveTimeDto.RequestDate.Month, reserveTimeDto.RequestDate.Day, time.Hours, time.Minutes, 0);
                    DateTime sendDateTime = queueDateTime.AddHours(-hours);
                    var reminderText = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(
                        patient.GetFullNameWithGenderPrefix(),
                        centerName,
                        queueDateTime.ToJalaliDate(),
                        queueDateTime.To24Time(),
                        hours <= 8));
                    // Failures while scheduling are swallowed, and queueSmsId then stays null, so
                    // bookings are saved with no reminder link.
                    try
                    {
                        var smsRes = await _smsService.SendSimpleAsync(new SimpleSmsDto()
                        {
                            ClinicId = centerSetting.ClinicId,
                            OfficeId = centerSetting.OfficeId,
                            SendDate = sendDateTime,
                            Mobiles = new string[] { patient?.SmsPhone },
                            Text = reminderText
                        }, true);

                        queueSmsId = smsRes.Item2;
                    }
                    catch
                    {
                        //ignored
                    }
                }
            }

            #endregion

            int creatorId;
            // When the booking is made through IxlaLix, the patient's user id is recorded as the
            // creator instead of the signed-in user.
            if (createdByIxlaLix == true)
            {
                // FirstOrDefaultAsync gives 0 when no patient matches the id, so the creator
                // becomes 0 in that case.
                creatorId = await _context.Patients.Where(x => x.Id == reserveTimeDto.PatientId)
                    .Select(x => x.UserId)
                    .FirstOrDefaultAsync();
            }
            else
            {
                creatorId = _userService.CurrentUserId();
            }

            // One entity per requested time; all share the date, group, reminder SMS id, creator
            // and guest fields, and each awaits its own UniqueId.
            foreach (var item in reserveTimeDto.RequestTimes)
            {
                var model = new DoctorReserveTime()
                {
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                    DoctorId = reserveTimeDto.DoctorId,
                    PatientId = reserveTimeDto.PatientId,
                    GroupId = groupId,
                    Date = reserveTimeDto.RequestDate,
                    Time = item,
                    AmountOfTime = visitTime,
                    Comment = reserveTimeDto.Comment,
                    CenterDoctorShiftRangeId = reserveTimeDto.CenterDoctorShiftRangeId,
                    GuestFirstName = reserveTimeDto.GuestFirstName,
                    GuestLastName = reserveTimeDto.GuestLastName,
                    GuestNationalCode = reserveTimeDto.GuestNationalCode,
                    GuestMobile = reserveTimeDto.GuestMobile,
                    TreatmentPeriodId = reserveTimeDto.TreatmentPeriodId,
                    ReminderSmsId = queueSmsId,
                    DepartmentId = reserveTimeDto.DepartmentId,
                    CreatorId = creatorId,
                    CreatedByIxlaLix = createdByIxlaLix,
                    UniqueId = await GetUniqueIdAsync()
                };

                if (createdByIxlaLix == true)
                {
                    var patientUserId = await _context.Patients.Where(x => x.Id == reserveTimeDto.PatientId)
                        .Select(x => x.UserId)
                        .FirstOrDefaultAsync();
                    model.CreatorId = patientUserId;
                }
                // AddAsync only stages the entity; lstReserve keeps the same instances so their
                // ids can be read after the save.
                await _context.DoctorReserveTimes.AddAsync(model);
                lstReserve.Add(model);
            }

            // Only IxlaLix bookings add the patient to this centre when they are not linked yet,
            // and give them a custom id.
            if (createdByIxlaLix == true && !await _context.CenterPatients.FilterCenter(centerInfo).AnyAsync(x =>
                    x.PatientId == reserveTimeDto.PatientId))
            {
                // The link is staged with the other changes; SetCenter copies the centre ids.
                // PatientId.Value throws when no patient id was sent on this path.
                var centerPatient = new CenterPatient()
                {
                    PatientId = reserveTimeDto.PatientId.Value,
                };
                centerPatient.SetCenter(centerInfo);
                _context.CenterPatients.Add(centerPatient);
                await _customIdService.AddNewPatientCustomIdAsync(new GetCustomIdObj(reserveTimeDto.PatientId.Value) { CenterInfo = centerInfo }, null);
            }

            // error records a failed save. Any exception is swallowed here so that the scheduled
            // reminder can be cancelled before a generic error is thrown.
            var error = 0;
            try
            {
                // A save failure is caught, so the scheduled reminder is cancelled before the error
                // is thrown.
                await _context.SaveChangesAsync();
            }
            catch
            {
                error = 1;
            }

            // Cancelling applies only when a reminder was scheduled; a failure to delete it is
            // ignored, so the booking error below is still the one raised.
            if (error == 1 && queueSmsId != null)
            {
                try
                {
                    await _smsService.DeleteScheduledSmsAsync(queueSmsId.Value);
                }
                catch
                {
                    //ignored
                }
            }

            // The caller sees a single generic message in place of the original exception from the
            // save.
            if (error == 1)
            {
                throw new BadRequestException("ثبت نوبت با خطا مواجه شد");
            }

            // The log is written only after a successful save. It holds the doctor name, the
            // patient names (blank for guests), the Jalali date, and all requested times in
            // 24-hour form joined by commas.
            await _log.AddLogsAsync(new AddLogDto()
            {
                ObjectCreationDate = reserveTimeDto.RequestDate,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
                LogType = PrilalorLogType.ReserveTime,
                PatientId = reserveTimeDto.PatientId,
                DoctorId = reserveTimeDto.DoctorId,
                Description =
                $" پزشک {doctorFullName} " + $"\r\n, نوبت : {patient?.User?.FirstName} {patient?.User?.LastName}-{reserveTimeDto.RequestDate.Date.ToJalaliDate()}:{string.Join(',', reserveTimeDto.RequestTimes.Select(x => x.To24Time()))}"
            });
            #region sms
            /* ارسال پیامک در صورت فعال بودن بعد از ثبت نوبت ( بجای پیامک زمان انتظار )*/

            if (centerSetting.SendSmsGetQueue == true)
            {
                // The confirmation needs the setting and a patient SmsPhone. Its pattern takes the
                // centre name twice, the date and the first requested time. It is not wrapped in a
                // try, so its exception reaches the caller after the bookings are already stored.
                if (string.IsNullOrEmpty(patient?.SmsPhone) == false)
                {
                    await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto()
                    {
                        ClinicId = centerInfo.ClinicId,
                        OfficeId = centerInfo.OfficeId,
                        Mobile = patient?.SmsPhone,
                        PatternType = SmsPatternType.AddReserveTime2,
                        PatternValues = new string[]
                                            {
                                                centerName,
                                                reserveTimeDto.RequestDate.ToJalaliDate(),
                                                reserveTimeDto.RequestTimes.FirstOrDefault().To24Time(),
                                                centerName
                                            }
                    });

                }
            }
            #endregion

            // Ids are read after the save.
            return lstReserve.Select(x => x.Id).ToList();
        }
        #endregion

        /// <summary>
        /// Replacing a booking is turned off: every call throws before any parameter is read, so
        /// nothing is changed.
        /// </summary>
        public async Task<List<int>> ReplaceReserveTimeV2Async(ReplaceReserveTimeDto reserveTimeDto,
            BaseCenterDto centerInfo = null, bool createdByIxlaLix = false)
        {

            throw new BadRequestException("قابلیت تغییر نوبت موقت برای رفع مشکل غیر فعال شده است");
        }
    }
}
