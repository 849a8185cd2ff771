/*
 * Creates, updates, lists, reads and deletes Office rows through ApplicationDbContext, and uses
 * AutoMapper to convert between the DTOs and the entity. AddAsync and UpdateAsync both check that
 * the city exists and that any logo is valid Base64 before they touch the office. AddAsync saves
 * the new office before it calls ICenterSettingService to write default center settings, because
 * those settings need the office's generated Id. GetUniqueId checks through IUserService that the
 * caller is a super admin before it returns the office's Guid.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.Office;
using VelraNo.Application.DTOs.Responses.Office;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class OfficeService : IOfficeService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterSettingService _centerSettingService;
    private readonly IUserService _userService;
    private readonly IMapper _mapper;

    public OfficeService(ApplicationDbContext context, ICenterSettingService centerSettingService, IUserService userService, IMapper mapper)
    {
        _context = context;
        _centerSettingService = centerSettingService;
        _userService = userService;
        _mapper = mapper;
    }

    public async Task<Office> AddAsync(OfficeDto createOfficeDto)
    {
        Ensure.ArgumentNotNull(createOfficeDto, nameof(createOfficeDto));

        // An unknown CityId is rejected here, before any mapping or saving happens.
        var anyCity = await _context.Cities.AnyAsync(x => x.Id == createOfficeDto.CityId);
        if (!anyCity)
        {
            throw new BadRequestException("کد شهر وارد شده صحیح نمی باشد");
        }

        // The logo is optional, so a null or blank value skips the Base64 check and only a
        // non-blank value must be valid.
        if (!string.IsNullOrWhiteSpace(createOfficeDto.Logo) && !createOfficeDto.Logo.IsValidBase64())
        {
            throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");
        }

        var office = _mapper.Map<Office>(createOfficeDto);
        // A new Guid is set after mapping, so it replaces any value the mapper produced.
        office.UniqeId = Guid.NewGuid();

        _context.Offices.Add(office);
        // The office has to be saved first so that office.Id is assigned before the settings call
        // uses it; if the settings call then fails, the office stays saved.
        await _context.SaveChangesAsync();

        var accountingSetting = new AccountingSettingDto();
        var dailyReportSetting = new DailyReportSettingDto();
        var paraClinicReportSetting = new ParaClinicReportSettingDto();
        // Defaults for a new office: three reception flags are turned on and each nested settings
        // object uses its default constructor.
        var centerSettingDto = new CenterSettingDto()
        {
            AddAutoVisitInReception = true,
            CheckHasMetric = true,
            AskToPrintReceptionFactor = true,
            Accounting = accountingSetting,
            DailyReport = dailyReportSetting,
            InstalmentSetting = new InstalmentSetting(),
            ParaClinicReport = paraClinicReportSetting
        };
        await _centerSettingService.UpdateCenterSettingAsync(centerSettingDto, officeId: office.Id);

        return office;
    }

    public async Task UpdateAsync(OfficeDto updateOfficeDto)
    {
        Ensure.ArgumentNotNull(updateOfficeDto, nameof(updateOfficeDto));

        var anyCity = await _context.Cities.AnyAsync(x => x.Id == updateOfficeDto.CityId);
        if (!anyCity)
        {
            throw new BadRequestException("کد شهر وارد شده صحیح نمی باشد");
        }

        if (!string.IsNullOrWhiteSpace(updateOfficeDto.Logo) && !updateOfficeDto.Logo.IsValidBase64())
        {
            throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");
        }

        // The city and logo checks run before this lookup, so a bad request with a missing office
        // reports the validation error first.
        var dbOffice = await _context.Offices.FindAsync(updateOfficeDto.Id);
        if (dbOffice is null)
        {
            throw new BadRequestException("اطلاعات مطب یافت نشد");
        }

        // Mapping onto the tracked entity lets the following SaveChangesAsync write the changed
        // fields.
        _mapper.Map(updateOfficeDto, dbOffice);

        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<OfficeListForResponse>> GetOfficesAsync(string name)
    {
        var query = _context.Offices
            .Include(x => x.City).ThenInclude(x => x.State)
            .Include(x => x.Departments)
            .AsQueryable();

        // A null or blank name returns every office, while any other name filters for titles that
        // contain it.
        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.Title.Contains(name));
        }

        // AsNoTracking is used because the results are only mapped to response DTOs and never
        // saved.
        return _mapper.Map<IEnumerable<OfficeListForResponse>>(await query.AsNoTracking().ToListAsync());
    }

    public async Task<OfficeForResponse> GetOfficeAsync(int id)
    {
        var office = await _context.Offices
            .Include(x => x.City)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (office is null)
        {
            throw new BadRequestException("اطلاعات مطب یافت نشد");
        }

        return _mapper.Map<OfficeForResponse>(office);
    }

    public async Task DeleteAsync(int id)
    {
        // Banks are loaded so they are tracked together with the office when Remove is called.
        var office = await _context.Offices
            .Include(x => x.Banks)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (office is null)
        {
            throw new BadRequestException("اطلاعات مطب یافت نشد");
        }

        _context.Offices.Remove(office);
        try
        {
            await _context.SaveChangesAsync();
        }
        catch (DbUpdateException)
        {
            // A failed save, for example because other rows still reference the office, is
            // reported as a BadRequestException.
            throw new BadRequestException("اطلاعات این مطب در برنامه استفاده شده است و قابل حذف نمی باشد");
        }
    }

    public async Task<OfficeUniqueIdDto> GetUniqueId(int id)
    {
        await _userService.ValidateUserIsSuperAdmin();
        var uniqueId = await _context.Offices.Where(p => p.Id == id).Select(x => x.UniqeId).FirstOrDefaultAsync();
        OfficeUniqueIdDto result;
        // FirstOrDefaultAsync returns Guid.Empty when no office matches, so an empty value is
        // treated as not found.
        if (uniqueId != Guid.Empty)
            result = new OfficeUniqueIdDto(uniqueId.ToString());
        else
        {
            throw new BadRequestException("مطب مورد نظر پیدا نشد");
        }

        return result;
    }
}
