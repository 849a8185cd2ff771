/*
 * Handles bookings of service devices, which are stored as DoctorReserveTimes rows: it works out
 * which slots can be offered for a date, books one or more times, replaces, soft-deletes and
 * confirms bookings. ReserveTimeAsync first calls GetReserveTimesAsync to get the current slots.
 * It then passes them to ValidateAddReserveTimeAsync, and only after that adds rows, saves them
 * and sends SMS messages. ReplaceReserveTimeAsync runs DeleteReservedTimeAsync and
 * ReserveTimeAsync inside one database transaction. This works because every method shares the
 * same scoped ApplicationDbContext. Slot length always comes from GetDurationOfDeliveryInMinutes.
 */
using LicenseManager.Services.Services;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Constants;

namespace VelraNo.Infrastructure.Services;

public partial class ServiceDeviceReserveTimeService : IServiceDeviceReserveTimeService , IScopedDependency
{
    private readonly IAlbenorLogService _log;
    /// <summary>
    /// Shared by every method here, so the saves made by DeleteReservedTimeAsync and
    /// ReserveTimeAsync join the transaction that ReplaceReserveTimeAsync opens on this same
    /// context.
    /// </summary>
    private readonly ApplicationDbContext _context;
    private readonly ISmsService _smsService;
    private readonly ICenterSettingService _centerSettingService;
    private readonly ICenterService _centerService;
    private readonly IUserService _userService;

    public ServiceDeviceReserveTimeService(ApplicationDbContext context,
        IAlbenorLogService log,
        ISmsService smsService,
        ICenterSettingService centerSettingService,
        ICenterService centerService,
        IUserService userService)
    {
        _context = context;
        _log = log;
        _smsService = smsService;
        _centerSettingService = centerSettingService;
        _centerService = centerService;
        _userService = userService;
    }

    /// <summary>
    /// Reads the device's scheduling settings and the allowed pre-reserve date range, then decides
    /// whether the date's existing bookings are loaded. Everything is handed to GetDays, which
    /// builds the response's Days.
    /// </summary>
    public async Task<GetServiceDeviceReserveTimeResponse> GetReserveTimesAsync(GetServiceDeviceReserveTimeParams request)
    {
        // Projects only the scheduling fields with AsNoTracking. A device id that matches nothing
        // is rejected just below.
        var serviceTime = await _context.ServiceDevices
            .Where(x => x.Id == request.ServiceDeviceId)
            .AsNoTracking()
            .Select(x => new
            {
                x.HasPreSchedule,
                x.FromPreScheduleDate,
                x.ToPreScheduleDate,
                x.MaxConcurrentCapacity,
                x.VisitCountPerInterval,
                x.VisitIntervalType,
                x.PreScheduleDays,
                x.MaxFutureSchedulingType,
                x.ShowTimeOnline
            }).FirstOrDefaultAsync();

        if (serviceTime == null)
        {
            throw new BadRequestException("اطلاعات دستگاه مورد نظر یافت نشد ");
        }
        

        // A missing InputDate falls back to DateTime.Now, time of day included. The equality
        // checks against the allowed range below compare this full value.
        var inputDate = request.InputDate ?? DateTime.Now;
            
        // The two bounds returned here decide which branch of the center-setting checks applies to
        // inputDate.
        var (fromAllowedPreReserveDate, toAllowedPreReserveDate) = GetAllowedPreReserveDateRange(serviceTime.FromPreScheduleDate, serviceTime.ToPreScheduleDate);
        
        // Slot length in minutes, which becomes 10 when the device stores 0.
        var visitTime = await GetDurationOfDeliveryInMinutes(request.ServiceDeviceId);

        #region Get Center Reserved Times By Date

        // While this stays true, the date's bookings are loaded at the isAllDayReserved check
        // further down. Every branch that clears it also leaves reservedTimes empty.
        var isAllDayReserved = true;
        
        List<int> totalSpacesInDay;

        List<ServiceDeviceReserveTimeDetailResponse> reservedTimes = [];

        // With pre-scheduling, the spaces run between the time-of-day parts of FromPreScheduleDate
        // and ToPreScheduleDate. Otherwise they cover TimeConfiguration's whole day interval.
        if (serviceTime.HasPreSchedule)
        {
            totalSpacesInDay = serviceTime.ToPreScheduleDate.ToTimeOfDay().GetTotalSpacesInDay(serviceTime.FromPreScheduleDate.ToTimeOfDay(), visitTime);
        }
        else
        {
            totalSpacesInDay = TimeConfiguration.GetDayTimeInterval().GetTotalSpacesInDay(visitTime);
        }


        // With pre-scheduling this counts entries that differ from the first one and adds one;
        // otherwise it is the count minus one. For example, with a four-entry list of distinct
        // values both give 3+1=4 and 4-1=3 respectively.
        var systemTime = serviceTime.HasPreSchedule
            ? totalSpacesInDay.Count(time => time != totalSpacesInDay.FirstOrDefault()) + 1
            : totalSpacesInDay.Count - 1;

        // When no center setting exists, none of the checks below run and the bookings are always
        // loaded.
        var centerSetting = await _centerSettingService.GetCenterSettingAsync();
        
        if (centerSetting != null)
        {
            // This applies on the first allowed date, once the current local time has reached the
            // pre-schedule start in minutes.
            if (inputDate == fromAllowedPreReserveDate && DateTime.Now.ToLocalTime().TimeOfDay.ToMinutes() >= serviceTime.FromPreScheduleDate.ToMinutes() )
            {
                // Past the cut-off, bookings are not loaded. The cut-off is the end time minus
                // DisableOperationBeforeEndOperationInMinute, which is 30 when the setting is
                // null. The same happens when systemTime fails IsDigit.
                if ( Convert.ToInt32(DateTime.Now.ToLocalTime().TimeOfDay.ToMinutes()) > 
                     (serviceTime.ToPreScheduleDate.ToTimeOfDay().ToMinutes() - TimeConfiguration.ConvertMinuteToTime(centerSetting.DisableOperationBeforeEndOperationInMinute ?? 30).ToMinutes())
                     || !systemTime.IsDigit() )
                {
                    isAllDayReserved = false;
                    reservedTimes = new List<ServiceDeviceReserveTimeDetailResponse>();
                }
            }
            else if (inputDate > fromAllowedPreReserveDate && inputDate < toAllowedPreReserveDate )
            {
                isAllDayReserved = false;
                reservedTimes = new List<ServiceDeviceReserveTimeDetailResponse>();
            }
            else if (inputDate == toAllowedPreReserveDate)
            {
                if (inputDate.TimeOfDay.GetSpacesInDay(visitTime)
                        .Count > systemTime)
                {
                    isAllDayReserved = false;
                    reservedTimes = new List<ServiceDeviceReserveTimeDetailResponse>();
                }
            }
            
            // This runs after the date checks, so a systemTime that fails IsDigit clears the flag
            // on any date.
            if (isAllDayReserved && !systemTime.IsDigit())
            {
                isAllDayReserved = false;
                reservedTimes = new List<ServiceDeviceReserveTimeDetailResponse>();
            }
        }
        

        if (isAllDayReserved)
        {
            // Loads the date's non-deleted bookings for the device. The shift range narrows the
            // result only when the request carries one.
            var reserveTimes = await _context.DoctorReserveTimes
                .Where(x => x.Date.Date == inputDate.Date && x.IsDelete == false && x.ServiceDeviceId == request.ServiceDeviceId && (!request.ServiceDeviceShiftRangeId.HasValue || x.ServiceDeviceShiftRangeId == request.ServiceDeviceShiftRangeId))
                .Select(x => new
                {
                    x.Id,
                    x.PatientId,
                    x.Time,
                    x.GuestFirstName,
                    x.GuestLastName,
                    x.GuestNationalCode,
                    x.GuestMobile,
                })
                .AsNoTracking()
                .ToListAsync();
            
            // Only identity, patient, time and guest fields are filled in; the rest of each entry
            // stays at its defaults.
            reservedTimes = reserveTimes.Select(x => new ServiceDeviceReserveTimeDetailResponse()
            {
                Id = x.Id,
                PatientId = x.PatientId,
                Time = x.Time.ToTimeSpan(),        
                GuestFirstName = x.GuestFirstName,
                GuestLastName = x.GuestLastName,
                GuestNationalCode = x.GuestNationalCode,
                GuestMobile = x.GuestMobile,
            }).ToList();
        }

        #endregion

        // inputDate is passed twice, once among the range bounds and again after visitTime.
        return new GetServiceDeviceReserveTimeResponse()
        {
            Days = await GetDays( fromAllowedPreReserveDate, toAllowedPreReserveDate,inputDate , serviceTime.VisitIntervalType, serviceTime.VisitCountPerInterval,
                serviceTime.MaxConcurrentCapacity, serviceTime.FromPreScheduleDate, serviceTime.ToPreScheduleDate, visitTime,
                inputDate, isAllDayReserved, reservedTimes,serviceTime.HasPreSchedule,request.ServiceDeviceShiftRangeId)
        };
    }

    /// <summary>
    /// Checks the request against the current slots, creates one row per requested time and saves
    /// them together. It may schedule a reminder SMS before the save and cancel it if the save
    /// fails. After a successful save it logs and may send a confirmation SMS. It returns the new
    /// row Ids.
    /// </summary>
    public async Task<List<int>> ReserveTimeAsync(ServiceDeviceReserveTimeDto reserveTimeDto)
    {

        var lstReserve = new List<DoctorReserveTime>();
        

        // No ShiftRangeId is passed, so bookings from every shift range on that date count when
        // validating.
        var serviceTimes = await GetReserveTimesAsync(new GetServiceDeviceReserveTimeParams()
        {
            DepartmentId = reserveTimeDto.DepartmentId,
            ServiceDeviceId = reserveTimeDto.ServiceDeviceId,
            InputDate = reserveTimeDto.RequestDate
        });

        // The center setting supplies the name used in messages and the SMS switches below.
        var centerSetting = await GetCenterSettingAsync();
        var centerName = centerSetting.GetCenterName();

        var patient = await _context.Patients.Include(x => x.User).AsNoTracking()
            .FirstOrDefaultAsync(x => x.Id == reserveTimeDto.PatientId);
        
        var serviceDeviceName = await _context.ServiceDevices.Where(x => x.Id == reserveTimeDto.ServiceDeviceId).Select(x => x.Name).FirstOrDefaultAsync();


        // A guest mobile marks a guest booking: InternalRequest is forced on and a patient id is
        // refused.
        if (!string.IsNullOrEmpty(reserveTimeDto.GuestMobile))
        {
            reserveTimeDto.InternalRequest = true;
            if (reserveTimeDto.PatientId != null)
            {
                throw new BadRequestException("ارسال کد بیمار در زمان ثبت  نوبت مهمان مجاز نمی باشد");
            }
        }
        
        
        // Without a patient, all four guest fields are required, so each booking has either a
        // patient or a complete guest.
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

        // Validation sees the slots of every returned day flattened into one list.
        await ValidateAddReserveTimeAsync(reserveTimeDto , serviceTimes.Days.SelectMany(x => x.ReserveTimes).ToList());


        Guid? groupId = null;
        // Only multi-time bookings get a GroupId. A new Guid is drawn until no stored row already
        // uses it.
        if (reserveTimeDto.RequestTimes.Length > 1)
        {
           groupId = Guid.NewGuid();
            
            while ( await _context.DoctorReserveTimes.AnyAsync(x => x.GroupId == groupId) )
            {
                groupId = Guid.NewGuid();
            }
        }


        var visitTime = await GetDurationOfDeliveryInMinutes(reserveTimeDto.ServiceDeviceId);

        int? queueSmsId = null;


        // Guests never get a reminder, because patient is only loaded from PatientId.
        if (centerSetting.SendQueueReminderSms)
        {
            
            if ( patient?.SmsPhone != null && !string.IsNullOrEmpty(patient?.SmsPhone) )
            {
                // The reminder targets the first requested time only. day holds an hour count, so
                // with 10:30 and 24 the SMS is scheduled for 10:30 on the previous day.
                var time = reserveTimeDto.RequestTimes[0];
                var day = centerSetting.SendReserveTimeReminderSmsHowManyHoursBefore.Value;
                var date = reserveTimeDto.RequestDate;
                var d = new DateTime(date.Year, date.Month, date.Day, time.Hours, time.Minutes, 0);

                var date2 = d.AddHours(-day);

                // The last flag is true when the lead time is 8 hours or less.
                var text = SmsBuilder.BuildQueueSmsReminder(new SmsBuilder.BuildQueueSmsReminderParams(patient.GetFullNameWithGenderPrefix() ,centerName,  d.ToJalaliDate(), d.To24Time() ,day <= 8 ));
                
                // A failed send is swallowed; queueSmsId stays null and the booking goes ahead
                // without a reminder.
                try
                {
                    var res = await _smsService.SendSimpleAsync(new SimpleSmsDto()
                    {
                        ClinicId = centerSetting.ClinicId,
                        OfficeId = centerSetting.OfficeId,
                        SendDate = date2,
                        Mobiles = [patient.SmsPhone],
                        Text = text,
                    } , true);
                
                    // This code is stored on every created row as ReminderSmsId, which is how the
                    // delete methods later cancel the reminder.
                    queueSmsId = res.messageCode;
                }
                catch (Exception)
                {
                    // ignored
                }

            }
        }

        // Each new row is stamped with the current center so the FilterCenter queries in the
        // delete methods can find it.
        var centerInfo = _centerService.GetCenterId();

        // Every row shares the GroupId, ReminderSmsId and DepartmentId, and records the slot
        // length as AmountOfTime.
        foreach (var time in reserveTimeDto.RequestTimes)
        {
            var doctorReserveTime = new DoctorReserveTime()
            {
                ServiceDeviceId = reserveTimeDto.ServiceDeviceId,
                ServiceDeviceShiftRangeId = reserveTimeDto.ServiceDeviceShiftRangeId,
                PatientId = reserveTimeDto.PatientId,
                GroupId = groupId,
                Date = reserveTimeDto.RequestDate,
                Time = time,
                AmountOfTime = visitTime,
                Comment = reserveTimeDto.Comment,
                GuestFirstName = reserveTimeDto.GuestFirstName,
                GuestLastName = reserveTimeDto.GuestLastName,
                GuestNationalCode = reserveTimeDto.GuestNationalCode,
                GuestMobile = reserveTimeDto.GuestMobile,
                ReminderSmsId = queueSmsId,
                DepartmentId = reserveTimeDto.DepartmentId,
                CreatorId =  _userService.CurrentUserId()
            };
            doctorReserveTime.SetCenter(centerInfo);
            
            lstReserve.Add(doctorReserveTime);
            _context.DoctorReserveTimes.Add(doctorReserveTime);
        }

        // Save errors are caught rather than thrown at once, so the scheduled reminder can be
        // cancelled before the request fails.
        var isError = 0;

        try
        {
        
            await _context.SaveChangesAsync();

        }
        catch 
        {
            isError = 1;
          
        }

        if (isError == 1 &&  queueSmsId != null)
        {
            try
            {
                // A failed cancellation is ignored; the booking error below is still thrown.
                await _smsService.DeleteScheduledSmsAsync(queueSmsId.Value);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        if (isError == 1)
        {
            throw new BadRequestException("ثبت نوبت با خطا مواجه شد");
        }
        

        // Logged only after a successful save. The description names the first requested time.
        await _log.AddLogsAsync(new AddLogDto()
        {
            ObjectCreationDate = reserveTimeDto.RequestDate,
            LogType = PrilalorLogType.ServiceDeviceReserveTime,
            PatientId = reserveTimeDto.PatientId,
            ServiceDeviceId = reserveTimeDto.ServiceDeviceId,
            Description = $" دستگاه {serviceDeviceName} \r\n, نوبت : {patient?.User?.FirstName} {patient?.User?.LastName}-{reserveTimeDto.RequestDate.ToJalaliDate()}:{reserveTimeDto.RequestTimes[0].To24Time()}",
        });
       
        // The confirmation SMS is not wrapped in try/catch, so a failure here throws even though
        // the rows are already saved.
        if ( centerSetting.SendSmsGetQueue ){
       
            if ( patient?.SmsPhone != null && !string.IsNullOrEmpty(patient?.SmsPhone) )
            {
                await _smsService.SendWithPatternAsync(new SendSmsWithPatternDto()
                {
                    ClinicId = centerSetting.ClinicId,
                    OfficeId = centerSetting.OfficeId,
                    Mobile = patient.SmsPhone,
                    PatternType = SmsPatternType.AddReserveTime2,
                    PatternValues =
                    [
                        centerName,
                        reserveTimeDto.RequestDate.ToJalaliDate(),
                        reserveTimeDto.RequestTimes.FirstOrDefault().To24Time(),
                        centerName 
                    ]
                });
            }
        }

        // The Ids are read after SaveChangesAsync has filled them in on the tracked entities.
        return lstReserve.Select(x => x.Id).ToList();


    }

    /// <summary>
    /// If ReserveTimeAsync throws, the transaction is disposed without CommitAsync and the soft
    /// delete is rolled back with it. SMS calls made along the way are outside the database
    /// transaction.
    /// </summary>
    public async Task<List<int>> ReplaceReserveTimeAsync(ReplaceServiceDeviceReserveTimeDto request)
    {
        var lstReserve = new List<DoctorReserveTime>();

        await using var transaction = await _context.Database.BeginTransactionAsync();

        // The soft delete is saved inside the transaction first. GetReserveTimesAsync skips
        // deleted rows, so the old time reads as free during validation.
        await DeleteReservedTimeAsync(request.ReplaceToId);

        var reserveTimeDto = new ServiceDeviceReserveTimeDto()
        {
            InternalRequest = request.InternalRequest,
            PatientId = request.PatientId,
            ServiceDeviceId = request.ServiceDeviceId,
            ServiceDeviceShiftRangeId = request.ServiceDeviceShiftRangeId,
            DepartmentId = request.DepartmentId,
            RequestTimes = request.RequestTimes,
            RequestDate = request.RequestDate,
            Comment = request.Comment,
            GuestFirstName = request.GuestFirstName,
            GuestLastName = request.GuestLastName,
            GuestNationalCode = request.GuestNationalCode,
            GuestMobile = request.GuestMobile,
        };

        var reservedIds = new List<int>();
        reservedIds.AddRange(await ReserveTimeAsync(reserveTimeDto));

        await transaction.CommitAsync();

        return reservedIds;
    }

    /// <summary>
    /// Soft-deletes one booking of the current center and saves it. It then cancels the booking's
    /// reminder, ignoring failures, and writes a delete log. An id outside the center is rejected
    /// as not found.
    /// </summary>
    public async Task DeleteReservedTimeAsync(int id)
    {
        var reservedTime = await _context.DoctorReserveTimes.FilterCenter(_centerService.GetCenterId()).Where(x => x.Id == id).FirstOrDefaultAsync();
        
        if (reservedTime == null)
        {
            throw new BadRequestException("اطلاعات نوبت یافت نشد");
        }
        
        reservedTime.IsDelete = true;
        reservedTime.DeleterId = _userService.CurrentUserId();
        
        await _context.SaveChangesAsync();
        
        if ( reservedTime.ReminderSmsId != null ){
            try{
                await _smsService.DeleteScheduledSmsAsync(reservedTime.ReminderSmsId.Value);
            }
            catch(Exception){
                // ignored
            }
        }
        
        await _log.AddLogsAsync(new AddLogDto()
        {
            ObjectCreationDate = reservedTime.Date,
            LogType = PrilalorLogType.ServiceDeviceDeleteReserveTime,
            PatientId = reservedTime.PatientId,
            ServiceDeviceId = reservedTime.ServiceDeviceId,
            Description = $"{reservedTime.GuestFirstName} {reservedTime.GuestLastName} - {reservedTime.Date.ToJalaliDate()} - {reservedTime.Time.To24Time()}",
        });

    }

    /// <summary>
    /// Soft-deletes every device booking of the current center whose Date equals requestDate
    /// exactly, time part included. Reminders are cancelled one by one before the single save, and
    /// cancel failures are ignored.
    /// </summary>
    public async Task DeleteAllReservedTimeAsync(DateTime requestDate)
    {

        var reservedTimes = await _context.DoctorReserveTimes.FilterCenter(_centerService.GetCenterId()).Where(x => x.ServiceDeviceId != null && x.Date == requestDate ).ToListAsync();
        
        
        if (reservedTimes.Count > 0)
        {
            foreach ( var reservedTime in reservedTimes)
            {
                reservedTime.IsDelete = true;
                reservedTime.DeleterId = _userService.CurrentUserId();
                
                if ( reservedTime.ReminderSmsId != null){
                    try{
                        await _smsService.DeleteScheduledSmsAsync(reservedTime.ReminderSmsId.Value);
                    }
                    catch(Exception){
                        // ignored
                    }
                }
            }
            
            await _context.SaveChangesAsync();
        }
    }

    /// <summary>
    /// Checks run in a fixed order and the first failure throws. The order is: times present, date
    /// not past, no past time today, patient, device, department in the center, shift range holding
    /// the device, known slot times, then double booking.
    /// </summary>
    public async Task ValidateAddReserveTimeAsync(ServiceDeviceReserveTimeDto reserveTimeDto, List<ServiceDeviceReserveTimeDetailResponse> centerServiceTimes)
    {
        Ensure.ArgumentNotNull(reserveTimeDto, nameof(reserveTimeDto));
        
        var centerInfo = _centerService.GetCenterId();

        if (reserveTimeDto.RequestTimes == null || !reserveTimeDto.RequestTimes.Any())
        {
            throw new BadRequestException("برای دریافت نوبت انتخاب زمان الزامی می باشد");
        }
        
        if ( reserveTimeDto.RequestDate.Date < DateTime.Today){
            throw new BadRequestException("برای تاریخ های گذشته امکان ثبت نوبت وجود ندارد");
        }
        if ( reserveTimeDto.RequestDate.Date == DateTime.Today){
            // On today's date, any requested time earlier than the current time of day is
            // rejected.
            if ( reserveTimeDto.RequestTimes.Any(x => x < DateTime.Now.TimeOfDay) ){
                throw new BadRequestException("برای زمان های گذشته امکان ثبت نوبت وجود ندارد");
            }
        }

        if (reserveTimeDto.PatientId != null)
        {
            if (!await _context.Patients.AnyAsync(x => x.Id == reserveTimeDto.PatientId))
            {
                throw new BadRequestException("کد بیمار ارسال شده معتبر نمی باشد");
            }
        }

        if (!await _context.ServiceDevices.AnyAsync(x => x.Id == reserveTimeDto.ServiceDeviceId))
        {
            throw new BadRequestException("کد دستگاه ارسال شده معتبر نمی باشد");
        }

        // AllAsync is true when no department of the center has this id, including when the center
        // has no departments at all.
        if (await _context.Departments.FilterCenter(centerInfo).AllAsync(x => x.Id != reserveTimeDto.DepartmentId))
        {
            throw new BadRequestException("کد دپارتمان ارسال شده معتبر نمی باشد");
        }

        // The shift range must exist and list this device. A null ServiceDeviceShiftRangeId cannot
        // satisfy the id match.
        if (!await _context.ServiceDeviceShiftRanges.AnyAsync(x => x.Id == reserveTimeDto.ServiceDeviceShiftRangeId && x.Devices.Any(p => p.ServiceDeviceId == reserveTimeDto.ServiceDeviceId)))
        {
            throw new BadRequestException("کد شیفت ارسال شده معتبر نمی باشد");
        }

        // Each requested time must equal some slot Time exactly. A time between slot starts fails
        // even when it falls inside a range.
        if ( !reserveTimeDto.RequestTimes.All(n => centerServiceTimes.Any(x => n ==  x.Time )) )
        {
            throw new BadRequestException("زمان انتخاب شده معتبر نمی باشد");
        }
  
        var enableReserveSameTimeMultiple = (await _centerSettingService.GetCenterSettingAsync())?.EnableReserveSameTimeMultiple;
        // Unless the center explicitly enables multiple bookings per time, any slot held by a
        // patient or by a guest mobile blocks that time.
        if ( enableReserveSameTimeMultiple == null || !enableReserveSameTimeMultiple.Value )
        {
            var times = centerServiceTimes.Where(x => x.PatientId != null || !string.IsNullOrEmpty(x.GuestMobile) )?.Select(x => x.Time);
            if ( reserveTimeDto.RequestTimes.Intersect(times).Any() )
            {
                throw new BadRequestException("زمان انتخاب شده قبلا رزرو شده است");
            }
        }
        
    }

    public async Task ConfirmReserveTimeAsync(ConfirmReserveTimeDto dto)
    {
        Ensure.ArgumentNotNull(dto, "ConfirmReserveTimeDto");

        // The lookup has no center filter and ignores IsDelete.
        var reserveTimeInfo = await _context.DoctorReserveTimes.FirstOrDefaultAsync(x => x.Id == dto.Id);

        if (reserveTimeInfo == null)
        {
            throw new BadRequestException("اطلاعات نوبت یافت نشد");
        }

        // A booking can be confirmed only once; a second call throws instead of doing nothing.
        if (reserveTimeInfo.IsConfirmed is true)
        {
            throw new BadRequestException("این نوبت قبلا تایید شده است");
        }

        reserveTimeInfo.IsConfirmed = true;

        await _context.SaveChangesAsync();
    }
    
    /// <summary>
    /// Returns the device's DeliveryDurationInMinutes, with 0 becoming 10. An unknown device id
    /// throws.
    /// </summary>
    private async Task<int> GetDurationOfDeliveryInMinutes(int deviceId)
    {
        var setting = await _context.ServiceDevices.Select(x => new
        {
            x.Id,
            VisitTime = x.DeliveryDurationInMinutes,
        }).FirstOrDefaultAsync(x => x.Id == deviceId);

        if (setting == null)
        {
            throw new BadRequestException("دستگاه یافت نشد");
        }

        return setting.VisitTime == 0 ? 10 : setting.VisitTime;
        
    }
}
