/*
 * Supplies lookup data and small text conversions for the application. Expertise queries are
 * scoped to the current clinic and office, taken from ICenterService.GetCenterId. Table-backed
 * select lists read the whole table and map it in memory. Enum-backed lists pair each numeric
 * value with its display name. The remaining helpers map free text to an insurance Id, an
 * expertise Id, a Gender or a nullable Gregorian date, and the insurance lookup is delegated to
 * IInsuranceService.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Doctor;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class StaticDataService : IStaticDataService, IScopedDependency
{
    private ApplicationDbContext _context;
    private ICenterService _centerService;
    private IInsuranceService _insuranceService;

    public StaticDataService(ApplicationDbContext context, ICenterService centerService, IInsuranceService insuranceService)
    {
        _context = context;
        _centerService = centerService;
        _insuranceService = insuranceService;
    }

    public async Task<IEnumerable<GetDoctorExpertiseResponse>> GetExpertiseAsync(string? customCode = null)
    {
        BaseCenterDto centerInfo = _centerService.GetCenterId();
        // The filtered Include loads only the custom codes belonging to the current clinic and
        // office, so the later FirstOrDefault calls choose among this center's codes alone.
        var query = _context.Expertise.Include(x => x.ExpertiseCustomCodes.Where(e => e.ClinicId == centerInfo.ClinicId && e.OfficeId == centerInfo.OfficeId)).AsQueryable();

        if (!string.IsNullOrWhiteSpace(customCode))
        {
            // When a code is given, only expertises that carry that exact code for this center are
            // kept; other centers' identical codes do not match.
            query = query.Where(x => x.ExpertiseCustomCodes.Any(e => e.ClinicId == centerInfo.ClinicId && e.OfficeId == centerInfo.OfficeId && e.Code == customCode));
        }

        // The query is materialized first and mapped in memory; CustomCodeId and CustomCode are
        // null for any expertise with no code for this center.
        return (await query.AsNoTracking().ToListAsync())
            .Select(x => new GetDoctorExpertiseResponse()
            {
                Id = x.Id,
                Title = x.Title,
                SpecializedModules = x.SpecializedModules ?? new Dictionary<SpecializedDoctorModules, string>(),
                CustomCodeId = x.ExpertiseCustomCodes.FirstOrDefault()?.Id,
                CustomCode = x.ExpertiseCustomCodes.FirstOrDefault()?.Code
            });
    }

    public async Task<GetDoctorExpertiseResponse> GetExpertiseAsync(int id)
    {
        // FirstOrDefaultAsync yields null when no expertise has this id, and this overload never
        // fills the custom code fields.
        return await _context.Expertise
            .Where(x => x.Id == id)
            .Select(x => new GetDoctorExpertiseResponse()
            {
                Id = x.Id,
                Title = x.Title,
                SpecializedModules = x.SpecializedModules ?? new Dictionary<SpecializedDoctorModules, string>()
            }).FirstOrDefaultAsync();
    }

    public async Task<int> GetExpertiseIdByName(string text)
    {
        // Runs a synchronous Any and then a second async query for the same title; any title
        // without an exact match returns 1.
        if (_context.Expertise.Any(x => x.Title == text))
        {
            return (await _context.Expertise.FirstOrDefaultAsync(x => x.Title == text)).Id;
        }

        return 1;
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetEducationAsync()
    {
        // The whole table is loaded before mapping, so every row becomes one select item.
        return (await _context.Educations.ToListAsync()).Select(x => new SelectListResponseDto()
        {
            Id = x.Id,
            Title = x.Title
        });
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetJobsAsync()
    {
        return (await _context.Jobs.ToListAsync()).Select(x => new SelectListResponseDto()
        {
            Id = x.Id,
            Title = x.Title
        });
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetMartialStatusAsync()
    {
        return (await _context.MaritalStatus.ToListAsync()).Select(x => new SelectListResponseDto()
        {
            Id = x.Id,
            Title = x.Title
        });
    }

    public async Task<IEnumerable<SelectListResponseDto>> GetMaterialUnitTypeAsync()
    {
        return (await _context.MaterialUnitType.ToListAsync()).Select(x => new SelectListResponseDto()
        {
            Id = x.Id,
            Title = x.Title
        });
    }

    public IEnumerable<SelectListResponseDto> GetBloodType()
    {
        // Enum.GetValues returns the members sorted by underlying value, and Cast<int> needs an
        // int-backed enum; each Id is that number and each Title is its display name.
        return Enum.GetValues(typeof(BloodType))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((BloodType)p).GetDisplayName()
            })
            .ToList();
    }

    public IEnumerable<SelectListResponseDto> GetDoctorServicePaymentMethods()
    {
        return Enum.GetValues(typeof(ComputingDoctorServiceAmountType))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((ComputingDoctorServiceAmountType)p).GetDisplayName()
            })
            .ToList();
    }

    public IEnumerable<SelectListResponseDto> GetGenders()
    {
        return Enum.GetValues(typeof(Gender))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((Gender)p).GetDisplayName()
            })
            .ToList();
    }

    public IEnumerable<SelectListResponseDto> GetSpecializedModules()
    {
        return Enum.GetValues(typeof(SpecializedDoctorModules))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((SpecializedDoctorModules)p).GetDisplayName()
            })
            .ToList();
    }

    public IEnumerable<SelectListResponseDto> GetWeekDays()
    {
        var list = Enum.GetValues(typeof(WeekDays))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((WeekDays)p).GetDisplayName()
            })
            .ToList();

        // Moves the element at index 6 to the front. For members valued 0 to 6, the order
        // 0,1,2,3,4,5,6 becomes 6,0,1,2,3,4,5. The enum needs at least seven members or RemoveAt
        // throws.
        var temp = list[6];
        list.RemoveAt(6);
        list.Insert(0, temp);

        return list;
    }
    public IEnumerable<SelectListResponseDto> GetShiftTypes()
    {
        return Enum.GetValues(typeof(ShiftType))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((ShiftType)p).GetDisplayName()
            })
            .ToList();
    }

    public IEnumerable<SelectListResponseDto> GetReceptionFinancialStates()
    {
        return Enum.GetValues(typeof(ReceptionFinancialState))
            .Cast<int>().Select(p => new SelectListResponseDto()
            {
                Id = p,
                Title = ((ReceptionFinancialState)p).GetDisplayName()
            })
            .ToList();
    }

    /// <summary>
    /// Passes the text straight to the insurance service, which decides how a name maps to an Id.
    /// </summary>
    public async Task<int> getInsuranceId(string text)
    {
        return await _insuranceService.GetIdByName(text);
    }

    /// <summary>
    /// Delegates to GetExpertiseIdByName and so shares its fallback of 1 for unknown titles.
    /// </summary>
    public async Task<int> getExpertiseId(string text)
    {
        return await GetExpertiseIdByName(text);
    }

    public Gender getGender(string text)
    {
        // Only an exact, case-sensitive match of this literal gives Female; any other text,
        // including null or padded input, gives Male.
        return text == "زن" ? Gender.Female : Gender.Male;
    }

    public DateTime? GetMiladiDate(string text)
    {
        // Returns null when TryParsePersianDate fails, so callers must handle a missing date
        // rather than catching an exception.
        JalaliCalender jalaliCalender = new JalaliCalender();
        if (jalaliCalender.TryParsePersianDate(text, out DateTime miladiDate))
        {
            return miladiDate;
        }

        return null;
    }
}
