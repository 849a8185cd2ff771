using VelraNo.Domain.Entities;
using Microsoft.EntityFrameworkCore;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using AutoMapper;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities.Core;
using VelraNo.Domain.Enums;
using VelraNo.Persistence.Repositories;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReserveTimeService(
    IMapper mapper,
    UserService userService,
    IAppSmsService appSmsService,
    IUrlService urlService,
    IPatientService patientService,
    CenterSmsTemplateService centerSmsTemplateService,
    CenterSmsPanelService centerSmsPanelService) : IReserveTimeService, IScopedDependency
{
    public async Task<List<DateTime>?> GetCenterShiftDays(BaseCenterDto requestDto, CancellationToken cancellationToken)
    {
        var dates = await dbContext.CenterDoctorShiftRanges
            .AsNoTracking()
            .Where(x => x.CenterId == requestDto.WorkCenterId)
            .Select(x => x.Date)
            .ToListAsync(cancellationToken);

        return dates.OrderBy(x => x).ToList();
    }

    public async Task<List<CreateDoctorQueueResponse>?> GetDoctorReserveTimeByShiftsV2(
        int doctorId,
        GetDoctorReserveTimeParamsV2 request,
        CancellationToken cancellationToken)
    {
        var shiftDayRange = await dbContext.CenterDoctorShiftRanges
            .AsNoTracking()
            .FirstOrDefaultAsync(
                x => x.Date == request.Date &&
                     x.DoctorId == doctorId &&
                     x.CenterId == request.WorkCenterId,
                cancellationToken);

        if (shiftDayRange == null)
            return null;

        var centerInfo = new BaseCenterDto { WorkCenterId = request.WorkCenterId ?? 0 };

        // Date is bounded on both sides by the same value, so only bookings on exactly the
        // requested day are loaded. Bookings without a treatment period are included alongside the
        // requested one.
        var doctorQueues = await dbContext.DoctorReserveTimes
            .AsNoTracking()
            .Where(x => x.DoctorId == doctorId &&
                        (x.TreatmentPeriodId == request.TreatmentPeriodId || x.TreatmentPeriodId == null) &&
                        x.Date >= request.Date &&
                        x.Date <= request.Date &&
                        x.CenterId == request.WorkCenterId &&
                        x.ReceptionType != ReceptionType.DoctorNote &&
                        x.ReceptionType != ReceptionType.GroupReception)
            .OrderBy(x => x.Time)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Patient).ThenInclude(x => x.InsuranceCard)
            .Include(x => x.MainReception)
            .Include(x => x.Receptions)
            .ThenInclude(reception => reception.Services)
            .ToListAsync(cancellationToken);

        var (doctorInfo, doctorInfoReceptionsDict) = await _getDoctorInfoReceptions(doctorId, centerInfo, cancellationToken);

        var reserveTimeDays = await _getFreeTimesForDayV2(centerInfo, request, shiftDayRange, doctorQueues, doctorInfoReceptionsDict, doctorInfo, cancellationToken);

        // Days are flattened into a single time-ordered list per day; the day notes are not
        // returned from here.
        return reserveTimeDays?
            .SelectMany(x => x.ReserveTimes)
            .ToList();
    }
    private async Task<List<DoctorReserveTimeDay>?> _getFreeTimesForDayV2(
        BaseCenterDto centerInfo,
        GetDoctorReserveTimeParamsV2 request,
        CenterDoctorShiftRange shiftDayRange,
        List<DoctorReserveTime> doctorQueues,
        Dictionary<DateTime, int> doctorInfoReceptionsDict,
        Doctor doctorInfo,
        CancellationToken cancellationToken)
    {
        // سقف ظرفیت روزانه پزشک
        var dayMaxCount = doctorInfo.MaxReceptionCountPerDay;

        var doctorReceptionResult = new List<DoctorReserveTimeDay>();

        var q = from queue in doctorQueues
                let queueCount = queue.Receptions.Count(x => x.IsVisited)
                where (!request.MaxShiftsCount.HasValue
                       && (dayMaxCount == null || queueCount <= dayMaxCount)
                       && queue.CenterId == centerInfo.WorkCenterId)
                group queue by queue.Date
            into g
                orderby g.Key
                select g;

        foreach (var groupedDays in q)
        {
            var doctorNote = (await dbContext.ReserveTimeNotes
                    .Where(x => x.Date == groupedDays.Key && x.DoctorId == doctorInfo.Id)
                    .Include(x => x.Creator)
                    .ToListAsync(cancellationToken))
                .Select(x => new NoteItemQueueResponse
                {
                    CreatorFullName = x.Creator.FirstName + " " + x.Creator.LastName,
                    Text = x.Text,
                    Id = x.Id
                })
                .FirstOrDefault();

            var queuesAll = groupedDays
                .OrderBy(x => x.Time)
                .Select(x => new CreateDoctorQueueResponse
                {
                    Id = x.Id,
                    PatientId = x.PatientId,
                    Time = x.Time,
                    ReceptionStatus = x.ReceptionStatus,
                    GroupName = x.GroupName,
                    PatientFile = new()
                    {
                        InsuranceCardNumber = x.Patient != null ? x.Patient.InsuranceCard != null ? x.Patient.InsuranceCard.Number : "" : "",
                        Gender = x.Patient != null && x.Patient.User != null ? x.Patient.User.Gender : Gender.NotDefined,
                        MobilePhone = x.Patient != null ? x.Patient.Phone : "",
                        NationalCode = x.Patient != null && x.Patient.User != null ? x.Patient.User.NationalCode : ""
                    },
                    GuestFirstName = x.Patient?.User?.FirstName,
                    GuestLastName = x.Patient?.User?.LastName,
                })
                .ToList();

            // Only the first booking per time is shown, but free slots below are computed from
            // every booking, so a time with two bookings still counts as taken once.
            var queues = queuesAll
                .DistinctBy(x => x.Time)
                .ToList();

            // Slots run from StartDuty to EndDuty at the shift's Interval, one per time; a booked
            // time is replaced by its booking entry in the merged list.
            var allTimes = ReserveTimeExtensions.CreateTimes(
                startTime: shiftDayRange.StartDuty,
                endTime: shiftDayRange.EndDuty,
                reserveTimeCount: 1,
                intervalBetweenTime: (int)shiftDayRange.Interval);

            var receptions = queuesAll
                .Select(x => x.Time)
                .ToList();

            var freeReserveTimes = allTimes
                .Where(x => !receptions.Contains(x))
                .ToList();

            var reserveTimeResponses = freeReserveTimes
                .Select(time => new CreateDoctorQueueResponse { Id = null, Time = time })
                .Concat(queues)
                .OrderBy(x => x.Time)
                .ToList();

            // Remaining day capacity is cumulative across loop iterations: each day subtracts its
            // booked queues and that day's receptions from what earlier days left. For example,
            // max 10, 4 booked and 3 receptions leaves 3 for the next day. When the doctor has no
            // limit, the value stays null and the day is kept only if it has queues.
            dayMaxCount = dayMaxCount - queues.Count(x => x.Id.HasValue) -
                          (doctorInfoReceptionsDict.ContainsKey(groupedDays.Key)
                              ? doctorInfoReceptionsDict[groupedDays.Key]
                              : 0);

            if (queues.Any() || dayMaxCount > 0)
            {
                doctorReceptionResult.Add(
                    new DoctorReserveTimeDay(
                        Date: groupedDays.Key,
                        ReserveTimes: reserveTimeResponses,
                        DoctorQueueNote: doctorNote))
                ;
            }
        }

        return doctorReceptionResult;
    }

    public async Task<List<GetCenterFreeTimesResponse>?> GetCenterFreeTimes(
        GetCenterFreeTimesParams request,
        CancellationToken cancellationToken = default)
    {
        BaseCenterDto centerInfo = new(request.WorkCenterId,0 ,null ,null ,null, request.WorkCenterSubId,null );
        request.TreatmentPeriodId = null;

        var toDay = DateTime.Now.Date;
        int daysCount = 15;

        // A "Month" period looks 30 days ahead; anything else, including no FromDate, looks 15
        // days ahead. Both counts start from today.
        var upTo = request.FromDate?.Period is "Month" ? toDay.AddDays(30) : toDay.AddDays(daysCount);
        var currentTime = DateTime.Now.TimeOfDay;

        
        var doctorQueues = await dbContext.DoctorReserveTimes
            .AsNoTracking()
            .Where(x
                => (x.TreatmentPeriodId == request.TreatmentPeriodId || x.TreatmentPeriodId == null)
                   && x.Date >= toDay
                   && x.Date <= upTo
                   && x.CenterId == centerInfo.WorkCenterId
                   && x.CenterSubId == centerInfo.WorkCenterSubId
                   && !(x.Time < currentTime && x.Date.Date == toDay.Date)
                   && x.ReceptionType != ReceptionType.DoctorNote
                   && x.ReceptionType != ReceptionType.GroupReception
                   && !x.IsCanceled)
            .Include(x => x.Patient).ThenInclude(x => x.User)
            .Include(x => x.Receptions)
            .Include(x=>x.ParentShift)
            .ToListAsync(cancellationToken);


        var shifts = await dbContext.CenterDoctorShiftRanges
            .Where(x=> x.Date >= toDay 
                       && x.Date <= upTo 
                       && x.CenterId == centerInfo.WorkCenterId
                       && x.CenterSubId == request.WorkCenterSubId
            )
            .Include(x=>x.Doctor)
            .ThenInclude(x => x.User)
            .ToListAsync(cancellationToken);
        
        var centerFreeTimesResult = new List<GetCenterFreeTimesResponse>();
        
        var shiftDaysGroupBy = shifts
            .GroupBy(x => x.Date.Date)
            .OrderBy(x => x.Key);

        foreach (var item in shiftDaysGroupBy)
        {
            var reqTakenFixProductSection = doctorQueues
                .Where(x =>
                    x.TakenFixProductSectionId.HasValue
                    && x.Date == item.Key.Date);


            if (reqTakenFixProductSection.Any())
            {
                centerFreeTimesResult.Add(new GetCenterFreeTimesResponse()
                {
                    Date = item.Key.Date,
                    Day = DateExtensions.ToPeStringDayWeekShort(item.Key.Date.DayOfWeek),
                    DayMonth = DateExtensions.ToJalaliDateOnlyDayMonth(item.Key.Date),
                    Name = "پرسنل تخلیه جواب"
                });

                // The first date that has any fixed-product-section booking ends the whole scan,
                // so no later days are listed after it; its entry carries only the date and a
                // fixed name.
                break;
            }


            foreach (var queue in item)
            {
                var doctorQueueTimes = doctorQueues
                    .OrderBy(x => x.Time)
                    .Where(x => x.CenterId == queue.CenterId
                                && x.CenterSubId == queue.CenterSubId
                                && x.DoctorId == queue.DoctorId
                                && x.Date == item.Key
                                && (x.ParentShift == null || x.ParentShift.Id == queue.Id)
                    );

                // Free places equal the shift's shared capacity minus bookings tied to this shift
                // or to no parent shift, ignoring fixed-product-section bookings. For example,
                // capacity 5 with 3 such bookings gives 2, shown as "(2 نوبت آزاد)".
                var queueDiffCountFinal =
                    queue.MaxReceptionSharedTime - doctorQueueTimes
                        .Count(x => x.TakenFixProductSectionId == null);


                if (queueDiffCountFinal <= 0)
                    continue;

                centerFreeTimesResult.Add(new GetCenterFreeTimesResponse()
                {
                    Date = item.Key.Date,
                    ShiftId = queue.Id,
                    DoctorId = queue.Doctor.Id,
                    Day = DateExtensions.ToPeStringDayWeekShort(item.Key.Date.DayOfWeek),
                    DayMonth = DateExtensions.ToJalaliDateOnlyDayMonth(item.Key.Date),
                    Name = ($"{queue.Doctor.User.FirstName} {queue.Doctor.User.LastName}") +
                           $" ({queueDiffCountFinal} نوبت آزاد)",
                });


                // Only the first doctor shift on a day with free places is listed; remaining
                // shifts for that day are not examined.
                break;
            }
        }

        // Results are reduced to one entry per Name, keeping the earliest date because days were
        // added in ascending order. Two doctors with the same name and free count on different
        // days collapse to a single entry.
        var resultDto = centerFreeTimesResult
            .GroupBy(x => x.Name)
            .Select(x => x.First()).ToList();
        
        return resultDto;

    }

    public async Task<bool> ReplaceReserveTime(
        ReplaceReserveTimeDto reserveTimeDto,
        CancellationToken cancellationToken)
    {
        // The patient's next booking is the earliest one from now onward with this doctor and
        // sub-centre that has not already been moved, meaning ToReceptionId is null.
        var nearestQueueResponse = await dbContext.DoctorReserveTimes
            .Where(x => x.DoctorId == reserveTimeDto.DoctorId &&
                        x.CenterSubId == reserveTimeDto.WorkCenterSubId &&
                        x.ToReceptionId == null &&
                        x.Patient.RemoteCode == reserveTimeDto.RemoteCode &&
                        (x.Date > DateTime.Today || x.Date == DateTime.Today && x.Time >= DateTime.Now.TimeOfDay))
            .Include(x => x.Patient).ThenInclude(x => x.InsuranceCard)
            .OrderBy(x => x.Date).ThenBy(x => x.Time)
            .FirstOrDefaultAsync(cancellationToken);

        if (nearestQueueResponse == null)
            return false;

        // An existing row at the target date and time is reused when it has no patient; an
        // occupied row makes the move fail without changes.
        var queueResponse = await dbContext.DoctorReserveTimes
        .Where(x => x.DoctorId == reserveTimeDto.DoctorId &&
                    x.Date == reserveTimeDto.Date &&
                    x.Time == reserveTimeDto.Time)
        .Include(x => x.Patient).ThenInclude(x => x.InsuranceCard)
        .FirstOrDefaultAsync(cancellationToken);

        if (queueResponse == null)
        {
            queueResponse = new DoctorReserveTime
            {
                DoctorId = reserveTimeDto.DoctorId
            };
        }
        else if (queueResponse.PatientId != null)
            return false;

        queueResponse.Time = reserveTimeDto.Time;
        queueResponse.Date = reserveTimeDto.Date;
        queueResponse.PatientId = nearestQueueResponse.Patient.Id;
        queueResponse.ClinicId = reserveTimeDto.WorkCenterId;
        queueResponse.CenterId = reserveTimeDto.WorkCenterId;
        queueResponse.CenterSubId = reserveTimeDto.WorkCenterSubId;
        queueResponse.ReceptionType = nearestQueueResponse.ReceptionType;
        queueResponse.ReceptionKind = nearestQueueResponse.ReceptionKind;
        queueResponse.InsuranceCardId = nearestQueueResponse.InsuranceCardId;
        queueResponse.CenterSmsTracingCode = Guid.NewGuid().ToString("N");
       

        // Id zero marks the row as new, so it is added; otherwise the loaded row is updated in
        // place.
        var result = queueResponse.Id != 0
            ? dbContext.DoctorReserveTimes.Edit(queueResponse)
            : await dbContext.DoctorReserveTimes.AddAsync(queueResponse);

        // This first save assigns the new row's Id, which the old booking needs before it can
        // point to it through ToReceptionId.
        await dbContext.SaveChangesAsync(cancellationToken);

        nearestQueueResponse.ToReceptionId = result.Entity.Id;
        await dbContext.SaveChangesAsync(cancellationToken);
        return true;
    }

    public async Task<bool> DeleteAllDoctorReserveTimes(
        DeleteAllReserveTimeDto deleteAllTimesDto,
        CancellationToken cancellationToken)
    {
        var allQueues = await dbContext.DoctorReserveTimes
            .Where(x => x.DoctorId == deleteAllTimesDto.DoctorId)
            .Include(x => x.Patient)
            .ToListAsync(cancellationToken);

        // Only the first center setting row is read; with none the whole deletion stops before any
        // booking is removed.
        var centerSetting = await dbContext.CenterSettings.FirstOrDefaultAsync(cancellationToken);
        if (centerSetting == null) throw new NotFoundException(nameof(centerSetting));

        foreach (var item in allQueues)
        {
            if (item.Patient != null && !string.IsNullOrEmpty(item.Patient.SmsPhone) && centerSetting.EnableCancellingReceptionSMSToPatient)
            {
                await appSmsService.ReceptionCancelingSmsToPatient(new AppSmsDto(item.Patient,
                    deleteAllTimesDto.BaseCenterDto.WorkCenterId, deleteAllTimesDto.BaseCenterDto.WorkCenterSubId,
                    UserType.Doctor));
                await dbContext.SaveChangesAsync(cancellationToken);

                // Sending pauses for one second after each cancellation SMS, so deleting many
                // booked slots takes about one second per patient with an SMS phone.
                await Task.Delay(1000, cancellationToken);
            }

            dbContext.DoctorReserveTimes.Remove(item);

            // Each booking is removed and saved on its own; a failure partway through leaves
            // earlier bookings already deleted.
            await dbContext.SaveChangesAsync(cancellationToken);
        }

        return true;
    }

    public async Task DeleteAllReserveTimeGroups(Guid? groupId, int? patientId, CancellationToken cancellationToken)
    {
        User? user = null;
        // Without a patient id, every booking in the group is handed to the group creator's
        // patient and a booking SMS is sent for each. With a patient id, the group fields are only
        // cleared in memory and nothing is saved here.
        if (patientId == null)
        {
            var userId = await dbContext.DoctorReserveTimes
                .Where(x => x.GroupId == groupId)
                .Select(x => x.GroupCreatorUserId)
                .FirstOrDefaultAsync(cancellationToken);

            // A group with no creator id looks up user id zero; a missing user throws before any
            // booking changes.
            user = await userService.GetUserById(userId.GetValueOrDefault())
                   ?? throw new NotFoundException(nameof(User));
        }

        var times = await dbContext.DoctorReserveTimes
            .Where(x => x.GroupId == groupId)
            .ToListAsync(cancellationToken);

        foreach (var time in times)
        {
            time.GroupCreatorUserId = null;
            time.GroupId = null;
            time.GroupName = null;

            if (patientId == null)
            {
                time.PatientId = user!.Patient.Id;
                time.Patient = user.Patient;
                time.GuestFirstName = null;
                time.GuestLastName = null;
                await appSmsService.ReceptionSmsToPatient(new AppSmsDto(time, time.CenterId, time.CenterSubId,
                    UserType.Doctor));
                await dbContext.SaveChangesAsync(cancellationToken);
            }
        }
    }

    public async Task<List<DoctorReserveTime>> GetReserveTimesForDate(DateTime startDate, DateTime endDate,
        CancellationToken cancellationToken)
    {
        return await dbContext.DoctorReserveTimes.Where(x => x.Date >= startDate && x.Date <= endDate)
            .ToListAsync(cancellationToken);
    }

    public async Task RunWeekScheduleSms(DateTime startDate, DateTime endDate, string? type, CancellationToken cancellationToken,int createdByUserId)
    {
        var lastPatients = await dbContext
            .DoctorReserveTimes.AsNoTracking()
            .Where(x => x.Date >= startDate && x.Date <= endDate && x.MainReceptionId == null &&
                        x.ReceptionType != ReceptionType.DoctorNote)
            .Include(x => x.Patient).ThenInclude(p => p.User)
            .Where(x => x.PatientId != null && x.Patient.User.SMSMobile != null || x.GuestPhone != null)
            .Include(x => x.CreatorUser)
            .Include(x => x.Doctor).ThenInclude(d => d.User)
            .Include(x => x.DoctorReceptionService)
            .ThenInclude(x => x.Service)
            .GroupBy(x => x.Patient != null ? x.Patient.SMSMobile : x.GuestPhone)
            .Select(x => new
            {
                PhoneNumber = x.Key,
                LastReserve = x.OrderByDescending(r => r.CreationDate).Select(r => new
                {
                    r.Id,
                    r.PatientId,
                    r.Time,
                    r.Date,
                    PatientName = r.Patient != null ? (r.Patient.User.FirstName + " " + r.Patient.User.LastName) :
                        r.GuestFirstName,
                    ReceptionId = r.MainReception != null ? r.MainReception.Id : (int?)null,
                    CreatedBy = r.CreatorUser != null ? (r.CreatorUser.FirstName + " " + r.CreatorUser.LastName) : "",
                    DoctorName = r.Doctor.User.FirstName + " " + r.Doctor.User.LastName,
                    DocrorServiceName = r.DoctorReceptionService != null ? r.DoctorReceptionService.Service.Name : "",
                    r.Doctor.PageantTitle,
                    r.Doctor.ProfessionalTitle
                }).FirstOrDefault()
            }).ToArrayAsync(cancellationToken);

        var centerSetting = await dbContext.CenterSettings.FirstOrDefaultAsync(cancellationToken);
        if (centerSetting == null) throw new NotFoundException(nameof(centerSetting));

        var messageTemplate = centerSetting.SmsTextWeekSchedule;
        var currentUser =await dbContext.Users.Where(x=> x.Id == createdByUserId).FirstOrDefaultAsync(cancellationToken);
        var senderLine = await dbContext.SenderPanelSettings.FirstOrDefaultAsync(x=> x.Id == centerSetting.DefaultSmsPanel,cancellationToken);

        var dto = new CommunicationDto
        {
            Receptions = new List<Receptions>(),
            SenderPanelName = senderLine!.Name,
            TemplateId = 0,
            LoginUserId = createdByUserId,
            LoginUserFirstName = currentUser!.FirstName,
            LoginUserLastName = currentUser.LastName,
            MessageSenderLine = senderLine.Line,
            WorkCenterId = centerSetting.Id,
            WorkCenterSubId = null,
            CenterTemplateIds = null,
            ControllerNameForPrintPrice = "GetWeekSchedule",
            PanelUserCredit = new PanelUserCredit()
            {
                UserName = senderLine.UserName,
                Line = senderLine.Line,
                Password = senderLine.Pwd,
                Domain = senderLine.Domain
            }
        };
        foreach (var patient in lastPatients)
        {
            if (patient == null)
                continue;

            if (patient.PhoneNumber == null)
                continue;

            var reserve = patient.LastReserve;
            if (reserve == null)
                continue;

            // A phone number passes when it contains ten consecutive digits anywhere; longer
            // numbers with a prefix also match.
            Regex rgx = new("\\d{10}");
            if (!rgx.IsMatch(patient!.PhoneNumber!))
                continue;

            var message = messageTemplate
                .Replace("[PatientName]", reserve.PatientName);

            message = message
                .Replace("[ReceptionId]", reserve.ReceptionId == null ? "-" : reserve.ReceptionId.ToString());

            message = message
                .Replace("[ReceptionDate]", reserve.Date.ToJalaliDateLongWeekday());

            message = message
                .Replace("[ReceptionTime]", reserve.Time.To24Time());

            // Doctor placeholders are replaced only when this setting is on; otherwise they remain
            // in the text as written.
            if (centerSetting.SmsDoctorSacheText)
            {
                message = message
                    .Replace("@DoctorName", reserve.DoctorName);
                message = message
                    .Replace("@PageantTitle", reserve.PageantTitle);
                message = message
                    .Replace("@ProfessionalTitle", reserve.ProfessionalTitle);
            }


            // Line breaks become CRLF for the SMS text.
            message = message
                .Replace("\n", "\r\n");
            
            dto.Receptions.Add(new()
            {
                PhoneNumber = patient.PhoneNumber,
                SmsTracingCode = Guid.NewGuid().ToString("N"),
                Message = message
            });
        }

        await centerSmsPanelService.SendSmsWeekSchedule(dto);

        // The last-send time is saved only after the panel call returns; if sending throws, it
        // keeps its previous value.
        centerSetting.LastSmsSendDateWeekSchedule = DateTime.Now;
        await dbContext.SaveChangesAsync(cancellationToken);
    }

}
