/*
 * Serves the public online-booking flow: searching doctors shown for online booking, listing the
 * offices and clinics where a doctor works together with a first free slot, reporting free slot
 * times for a day or a date range, and issuing SMS confirmation codes for guests. Slot data comes
 * from the injected reserve-time service through GetDoctorTimesAsync, which masks who holds booked
 * slots and throws when a day has no slots. GetDoctorCenters and DoctorTimesInRangeAsync call it
 * one day at a time and treat any exception as a day with nothing free. Doctor and center data are
 * read from the database context without tracking, and confirmation codes are stored in guest
 * request rows keyed by mobile number.
 */
using System.Security.Cryptography;
using AutoMapper;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.OnlineReserveTime;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.ReserveTimes;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// All methods read through the one injected ApplicationDbContext and await each query before
/// starting the next; overlapping calls on one instance would break, because an EF Core context
/// does not support concurrent operations.
/// </summary>
public class OnlineReserveTimeService : IOnlineReserveTimeService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ISmsService _smsService;
    private readonly IReserveTimeService _reserveTimeService;
    private readonly IHttpContextAccessor _httpContextAccessor;

    public OnlineReserveTimeService(ApplicationDbContext context, IMapper mapper,
        ISmsService smsService, IReserveTimeService reserveTimeService, IHttpContextAccessor httpContextAccessor)
    {
        _context = context;
        _mapper = mapper;
        _smsService = smsService;
        _reserveTimeService = reserveTimeService;
        _httpContextAccessor = httpContextAccessor;
    }

    public async Task<IEnumerable<OnlineReserveTimeDoctorListResponse>> GetDoctorsAsync(string searchPrams)
    {
        // Null, empty or whitespace-only search text is rejected with a BadRequestException before
        // any query runs.
        if (string.IsNullOrWhiteSpace(searchPrams))
        {
            throw new BadRequestException("عنوانی را جهت  جستجو  وارد کنید");
        }


        // Splitting on single spaces lets each word match a whole first or last name exactly;
        // consecutive spaces produce empty tokens, which only match a name that is itself empty.
        var splitParams = searchPrams.Split(' ');

        // A doctor qualifies only when ShowInOnlineReserveTime is set and any one of the name,
        // expertise or service-title conditions holds. For a search "A B", a doctor whose first
        // name is exactly "A" matches even if the last name differs. Take(30) runs without an
        // ordering, so the database decides which 30 come back when more match.
        var doctors = await _context.Doctors
            .Include(x => x.User)
           .Include(x => x.Expertise)
            .Where(x => x.ShowInOnlineReserveTime && (
                            splitParams.Contains(x.User.FirstName) ||
                            splitParams.Contains(x.User.LastName) ||
                            x.User.FirstName.Contains(searchPrams) ||
                            x.User.LastName.Contains(searchPrams) ||
                            (x.User.FirstName + " " + x.User.LastName).Contains(searchPrams) ||
                            x.Expertise.Title.Contains(searchPrams) ||
                            x.DoctorCenterServices.Any(s => s.ServiceDetail.Title.Contains(searchPrams))
                            ))
           .Take(30)
            .AsNoTracking()
            .ToListAsync();

        var responses = _mapper.Map<List<OnlineReserveTimeDoctorListResponse>>(doctors);

        return responses;
    }


    public async Task<IEnumerable<OnlineReserveTimeGetDoctorCenters>> GetDoctorCenters(int doctorId)
    {
        // Office rows come from department links whose department has an office, so
        // OfficeId!.Value in the projection cannot fail. Because the query ends in Select, the
        // Include calls do not shape the result; the projection's navigation paths become joins.
        var depOffices = await _context.DoctorDepartments
            .Include(x => x.Department.Office)
            .ThenInclude(x => x.City)
            .Where(x => x.DoctorId == doctorId && x.Department.OfficeId != default)
            .AsNoTracking()
            .Select(x => new OnlineReserveTimeGetDoctorCenters()
            {
                Id = x.Department.OfficeId!.Value,
                Title = x.Department.Office.Title,
                CenterType = CenterType.Office,
                City = x.Department.Office.City.Name,
                Address = x.Department.Office.Address
            })
            .ToListAsync();

        // Clinic rows follow the same pattern, but the title is taken from Clinic.Name rather than
        // a Title column.
        var depClinics = await _context.DoctorDepartments
            .Include(x => x.Department.Clinic)
            .ThenInclude(x => x.City)
            .Where(x => x.DoctorId == doctorId && x.Department.ClinicId != default)
            .AsNoTracking()
            .Select(x => new OnlineReserveTimeGetDoctorCenters()
            {
                Id = x.Department.ClinicId!.Value,
                Title = x.Department.Clinic.Name,
                CenterType = CenterType.Clinic,
                City = x.Department.Clinic.City.Name,
                Address = x.Department.Clinic.Address
            })
            .ToListAsync();

        // Offices come first in the combined list and clinics after them, and this order decides
        // which center is scanned first below.
        depOffices.AddRange(depClinics);

        // Centers are scanned in list order, and the outer loop stops at the first center that
        // gets a free time. Later centers are returned without FirstFreeTime being assigned.
        foreach (var item in depOffices)
        {
            FirstFreeTime? getFirstFreeTime = null;
            var nowDate = DateTime.Now.Date;
            // Starting one day back and adding a day before each lookup makes i = 1 query today
            // and i = 60 query today plus 59 days, a 60-day window.
            var day = nowDate.AddDays(-1);
            for (var i = 1; i < 61; i++)
            {
                day = day.AddDays(1);
                // GetDoctorTimesAsync throws BadRequestException when a day has no slots; the
                // empty catch turns that, and any other error for the day, into moving on to the
                // next day.
                try
                {
                    var doctortimes = await GetDoctorTimesAsync(
                        new OnlineReserveTimeGetDoctorTimesDto
                        {
                            CenterId = item.Id,
                            CenterType = item.CenterType,
                            DoctorId = doctorId,
                            RequestDate = day
                        });

                    if (doctortimes != null && doctortimes.Any())
                    {
                        // For today, only slots later than the current time of day count: at 10:30
                        // a free 10:00 slot is skipped and a free 11:00 slot is taken.
                        if (day.Date == DateTime.Today)
                        {
                            var firstTime = doctortimes.FirstOrDefault(x =>
                                x.Time > DateTime.Now.TimeOfDay && !x.PatientId.HasValue &&
                                string.IsNullOrEmpty(x.GuestFirstName));
                            if (firstTime != null)
                            {
                                // The first matching slot is taken in the order the reserve-time
                                // service returned it. ShiftId!.Value throws if that slot has no
                                // shift; the catch absorbs this and the day is skipped.
                                getFirstFreeTime = new FirstFreeTime()
                                {
                                    Date = new DateOnly(day.Year, day.Month, day.Day),
                                    Time = firstTime.Time,
                                    ShiftId = firstTime.ShiftId!.Value
                                };
                                break;
                            }
                        }
                        else
                        {
                            // For future days every slot time counts, but a slot still counts as
                            // free only when it has neither a patient nor a guest name.
                            var firstTime = doctortimes.FirstOrDefault(x =>
                                !x.PatientId.HasValue && string.IsNullOrEmpty(x.GuestFirstName));
                            if (firstTime != null)
                            {
                                getFirstFreeTime = new FirstFreeTime()
                                {
                                    Date = new DateOnly(day.Year, day.Month, day.Day),
                                    Time = firstTime.Time,
                                    ShiftId = firstTime.ShiftId!.Value
                                };
                                break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                }
            }

            item.FirstFreeTime = getFirstFreeTime;

            if (getFirstFreeTime != null)
            {
                break;
            }
        }


        return depOffices;
    }

    public IEnumerable<SelectListResponseDto> GetCenterTypes()
    {
        // Cast<int> depends on CenterType having int as its underlying type. Each enum value
        // becomes an option whose Id is its numeric value and whose Title is its display name.
        return Enum.GetValues(typeof(CenterType)).Cast<int>().Select(p =>
            new SelectListResponseDto() { Id = p, Title = ((CenterType)p).GetDisplayName() }).ToList();
    }

    public async Task SendConfirmationSmsAsync(OnlineReserveTimeSendConfirmationSmsDto dto)
    {
        // Guest requests are looked up by the trimmed mobile, so repeated requests for one number
        // reuse its existing row instead of adding another.
        var findMobile =
            await _context.GuestRequests
                .FirstOrDefaultAsync(x => x.Mobile == dto.Mobile.Trim());

        // GetInt32 excludes its upper bound, so codes run from 2222 to 9998 and always have four
        // digits.
        var randomCode = RandomNumberGenerator.GetInt32(2222, 9999);

        if (findMobile is null)
        {
            findMobile = new Domain.Entities.GuestRequest()
            {
                Mobile = dto.Mobile.Trim(),
                Code = randomCode.ToString(),
                ExpireDate = DateTime.Now.AddMinutes(2),
            };

            await _context.GuestRequests.AddAsync(findMobile);
        }
        else
        {
            // A new request replaces the previous code and restarts the two-minute window, so only
            // the latest code is stored.
            findMobile.Code = randomCode.ToString();
            findMobile.ExpireDate = DateTime.Now.AddMinutes(2);
        }


        // The code is saved before the SMS is sent; if sending fails afterwards, the stored code
        // stays until it expires or is replaced.
        await _context.SaveChangesAsync();


        // The center id goes into OfficeId or ClinicId according to CenterType, leaving the other
        // null, so the message is tied to that center; the code is the only pattern value.
        await _smsService
            .SendWithPatternAsync(new SendSmsWithPatternDto()
            {
                OfficeId = dto.CenterType == CenterType.Office ? dto.CenterId : null,
                ClinicId = dto.CenterType == CenterType.Clinic ? dto.CenterId : null,
                IsCenterSms = true,
                Mobile = dto.Mobile,
                PatternType = SmsPatternType.ConfirmCode,
                PatternValues = new[] { randomCode.ToString() }
            });
    }


    public Task AddReserveTimeAsync(OnlineReserveTimeDto onlineReserveTimeDto)
    {
        throw new NotImplementedException();
    }

    public Task AddPatientReserveTimeAsync(OnlineReserveTimeForPatientDto onlineReserveTimeDto)
    {
        throw new NotImplementedException();
    }

    public async Task<List<CreateDoctorQueueResponse>?> GetDoctorTimesAsync(
        OnlineReserveTimeGetDoctorTimesDto getDoctorTimesDto)
    {
        Ensure.ArgumentNotNull(getDoctorTimesDto, nameof(getDoctorTimesDto));

        // OfficeId or ClinicId is filled according to CenterType and the other is left null;
        // building the slots for the single InputDate is left to the reserve-time service.
        var data = await _reserveTimeService.GetDoctorReserveTimeAsync(new GetDoctorReserveTimeParams()
        {
            OfficeId = getDoctorTimesDto.CenterType == CenterType.Office ? getDoctorTimesDto.CenterId : null,
            ClinicId = getDoctorTimesDto.CenterType == CenterType.Clinic ? getDoctorTimesDto.CenterId : null,
            DoctorId = getDoctorTimesDto.DoctorId,
            InputDate = getDoctorTimesDto.RequestDate
        });

        if (data != null && data.Any())
        {
            // Patient and guest details on booked slots are replaced before returning, so this
            // public endpoint never exposes the name, mobile or national code of the patient or
            // guest who holds a slot; a guest slot keeps a non-empty first name, so it still reads
            // as booked.
            data.Where(x => x.PatientId.HasValue || !string.IsNullOrEmpty(x.GuestFirstName)).ToList().ForEach(item =>
            {
                item.PatientFullName = "Reserved";
                item.PatientMobile = "-";
                item.PatientNationalCode = "-";
                item.GuestFirstName = "Reserved";
                item.GuestLastName = "-";
                item.GuestMobile = "-";
            });
        }


        // Null or empty data yields no shift ids and the BadRequestException below, so callers get
        // a non-empty list or an exception, never null. Slots that all have a null ShiftId still
        // pass, since Distinct keeps one null entry.
        var shifts = data?.Select(x => x.ShiftId).Distinct().ToList();
        if (shifts == null)
        {
            shifts = new List<int?>();
        }

        if (!shifts.Any())
        {
            throw new BadRequestException(
                "تمامی نوبت های تاریخ انتخاب شده پر شده است , لطفا تاریخ دیگری را انتخاب کنید ");
        }

        return data;
    }

    public Task ValidateReserveTimeAsync(ValidateReserveTimeDto onlineReserveTimeDto)
    {
        throw new NotImplementedException();
    }

    public async Task<List<GetFreeTimesResponse>> DoctorTimesInRangeAsync(GetRangeTimesDto getRangeTimesDto)
    {
        Ensure.ArgumentNotNull(getRangeTimesDto, nameof(getRangeTimesDto));


        var freeTimesRange = new List<GetFreeTimesResponse>();

        // Only the date parts are compared, so a start date of today passes at any hour.
        if (getRangeTimesDto.StartDate.Date < DateTime.Today)
        {
            throw new BadRequestException("تاریخ شروع نمی تواند. تاریخ گذشته باشد");
        }

        if (getRangeTimesDto.EndDate.Date < getRangeTimesDto.StartDate.Date)
        {
            throw new BadRequestException("تاریخ پایان نمی تواند. کوچکتر از تاریخ شروع باشد");
        }

        // Days counts whole 24-hour spans between the full DateTime values, so times of day
        // matter. A start on the 1st at 00:00 and an end on the 11th at 00:00 give 10, and the
        // loop covers 11 days, so the cap allows up to 61 days.
        var numberOfDays = getRangeTimesDto.EndDate.Subtract(getRangeTimesDto.StartDate).Days;
        if (numberOfDays > 60)
        {
            throw new BadRequestException($"بازه جستجو نمی تواند بیشتر از {60} روز باشد");
        }

        // Each day is queried separately. Days without free slots are left out of the result, and
        // days that throw, such as a day with no slots at all, are skipped by the empty catch.
        for (var i = 0; i <= numberOfDays; i++)
        {
            var day = getRangeTimesDto.StartDate.AddDays(i);
            try
            {
                var doctortimes = await GetDoctorTimesAsync(new OnlineReserveTimeGetDoctorTimesDto()
                {
                    CenterId = getRangeTimesDto.CenterId,
                    CenterType = getRangeTimesDto.CenterType,
                    DoctorId = getRangeTimesDto.DoctorId,
                    RequestDate = day
                });

                // A slot is free only when it has no patient and an empty guest first name. Unlike
                // GetDoctorCenters, slots earlier than now on today's date are not excluded here.
                var freeTimes = doctortimes?.Where(x =>
                    !x.PatientId.HasValue && string.IsNullOrEmpty(x.GuestFirstName)).ToList();
                if (freeTimes != null && freeTimes.Any())
                {
                    freeTimesRange.Add(new GetFreeTimesResponse()
                    {
                        Date = new DateOnly(day.Year, day.Month, day.Day),
                        Times = freeTimes.Select(x => x.Time).ToList()
                    });
                }
            }
            catch
            {
            }
        }

        return freeTimesRange;
    }


    public async Task<PagedList<OnlineReserveTimeDoctorListWithPaginationResponse>> GetDoctorsWithPaginationAsync(
        GetDoctorsWithPaginationParameters parameters)
    {
        Ensure.ArgumentNotNull(parameters, nameof(parameters));

        var searchPrams = parameters.SearchParameter;

        // Builds an IQueryable that runs only when ToPagedList executes it. The base filter keeps
        // doctors shown for online booking that have at least one non-deleted department link.
        var doctors = _context.Doctors
            .Include(x => x.User)
            .Include(x => x.Expertise)
            .Include(x => x.DoctorDepartments)
            .ThenInclude(x => x.Department.Office)
            .ThenInclude(x => x.City)
            .Include(x => x.DoctorDepartments)
            .ThenInclude(x => x.Department.Clinic)
            .ThenInclude(x => x.City)
            .Where(x => x.ShowInOnlineReserveTime && (
                x.DoctorDepartments.Any(df => !df.IsDelete && df.DoctorId == x.Id) ||
                x.DoctorDepartments.Any(dc => !dc.IsDelete && dc.DoctorId == x.Id))
            );

        // The city filter checks only the city of a department's office, by substring.
        if (!string.IsNullOrWhiteSpace(parameters.CityName))
        {
            doctors = doctors
                .Where(x => x.DoctorDepartments.Any(c =>
                    c.Department.Office.City.Name.Contains(parameters.CityName)));
        }

        if (!string.IsNullOrWhiteSpace(searchPrams))
        {
            var splitParams = searchPrams.Split(' ');

            // With more than one word, the full name must also contain the whole search text, and
            // this is joined by AND with the word and substring conditions below; a single word
            // skips this step.
            if (splitParams.Length > 1)
            {
                doctors = doctors.Where(x => (x.User.FirstName + " " + x.User.LastName).Contains(searchPrams));
            }

            doctors = doctors.Where(x => splitParams.Contains(x.User.FirstName) ||
                                         splitParams.Contains(x.User.LastName) ||
                                         x.User.FirstName.Contains(searchPrams) ||
                                         x.User.LastName.Contains(searchPrams) ||
                                         x.Expertise.Title.Contains(searchPrams) ||
                                         x.DoctorCenterServices.Any(s => s.ServiceDetail.Title.Contains(searchPrams)));
        }

        // Newest doctors come first by CreateDate; ToPagedList pages the results and maps them to
        // the response type using the given page number and size.
        var data = await doctors.OrderByDescending(x => x.CreateDate)
            .ToPagedList<Domain.Entities.Doctor, OnlineReserveTimeDoctorListWithPaginationResponse>(
                _mapper,
                parameters.PageNumber,
                parameters.PageSize);

        // Each doctor on the page costs one or two more queries: first the doctor's first service
        // link in group 19, then the cost row for the same service detail, clinic and office. If
        // either is missing, OnlineConsultant is left unset.
        foreach (var item in data.List)
        {
            var getOnlineConsulantCost = await _context.DoctorCenterServices
                .FirstOrDefaultAsync(x => x.DoctorId == item.Id && x.ServiceDetail.GroupId == 19);

            if (getOnlineConsulantCost != null)
            {
                var serviceCost = await _context.CenterServiceDetails.FirstOrDefaultAsync(x =>
                    x.ServiceDetailId == getOnlineConsulantCost.ServiceDetailId &&
                    x.ClinicId == getOnlineConsulantCost.ClinicId && x.OfficeId == getOnlineConsulantCost.OfficeId);

                if (serviceCost != null)
                {
                    item.OnlineConsultant = new DoctorConsultantResponse()
                    {
                        ServiceCost = serviceCost.ServiceCost,
                    };
                }
            }
        }


        return data;
    }
}
