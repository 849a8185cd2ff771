/*
 * Manages Clinic records with AutoMapper and ApplicationDbContext. Adding or updating a clinic
 * first checks that the city exists and that any logo is valid base64. Adding also gives the
 * clinic a new Guid and creates its default center settings once the clinic is saved. Delete
 * leaves the check for references to the database and turns the save failure into a
 * BadRequestException. GetUniqueId is limited to callers who pass the super-admin check.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.DTOs.Requests.Clinic;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class ClinicService : IClinicService, IScopedDependency
{
    private ApplicationDbContext _context;
    private IUserService _userService;
    private IMapper _mapper;
    private ICenterSettingService _centerSettingService;

    public ClinicService(ApplicationDbContext context, IUserService userService, IMapper mapper, ICenterSettingService centerSettingService)
    {
        _context = context;
        _userService = userService;
        _mapper = mapper;
        _centerSettingService = centerSettingService;
    }

    public async Task<Clinic> AddAsync(ClinicDto createClinicDto)
    {
        Ensure.ArgumentNotNull(createClinicDto, nameof(createClinicDto));

        var hasCity = await _context.Cities.AnyAsync(x => x.Id == createClinicDto.CityId);
        if (!hasCity)
        {
            throw new BadRequestException("کد شهر وارد شده صحیح نمی باشد");
        }

        // The logo is optional: blank values are accepted, and only non-blank ones must pass
        // IsValidBase64.
        if (!string.IsNullOrWhiteSpace(createClinicDto.Logo) && !createClinicDto.Logo.IsValidBase64())
            throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");

        var createClinic = _mapper.Map<Clinic>(createClinicDto);
        // Set after mapping, so it replaces whatever the DTO may have supplied. GetUniqueId relies
        // on it not being Guid.Empty.
        createClinic.UniqeId = Guid.NewGuid();
        _context.Clinics.Add(createClinic);
        // The save has to come first, because createClinic.Id is filled in by it and the settings
        // call below is keyed by that Id.
        await _context.SaveChangesAsync();
        // The default settings turn on three flags and leave the nested sections as empty objects.
        // The clinic is already committed at this point, so if this call throws, the clinic
        // remains saved without these settings.
        await _centerSettingService.UpdateCenterSettingAsync(new CenterSettingDto
        {
            AddAutoVisitInReception = true,
            CheckHasMetric = true,
            AskToPrintReceptionFactor = true,
            Accounting = new AccountingSettingDto(),
            DailyReport = new DailyReportSettingDto(),
            InstalmentSetting = new Domain.Entities.InstalmentSetting(),
            ParaClinicReport = new ParaClinicReportSettingDto()
        }, createClinic.Id);
        return createClinic;
    }

    public async Task UpdateAsync(ClinicDto updateClinicDto)
    {
        Ensure.ArgumentNotNull(updateClinicDto, nameof(updateClinicDto));


        var hasCity = await _context.Cities.AnyAsync(x => x.Id == updateClinicDto.CityId);
        if (!hasCity)
        {
            throw new BadRequestException("کد شهر وارد شده صحیح نمی باشد");
        }

        if (!string.IsNullOrWhiteSpace(updateClinicDto.Logo) && !updateClinicDto.Logo.IsValidBase64())
            throw new BadRequestException("تصویر ارسال شده معتبر نمی باشد");

        // Loaded with tracking so that the changes mapped onto it are written by the
        // SaveChangesAsync below.
        var clinic = await _context.Clinics.FirstOrDefaultAsync(x => x.Id == updateClinicDto.Id);
        if (clinic is null)
        {
            throw new BadRequestException("اطلاعات کلینیک یافت نشد");
        }
        // The SMS service number is saved before the map and restored after it, so an update never
        // changes it, whatever the DTO contains.
        var smsNo = clinic.SmsServiceNumber;
        _mapper.Map(updateClinicDto, clinic);
        clinic.SmsServiceNumber = smsNo;
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<ClinicListForResponse>> GetClinicsAsync(string name)
    {
        // City and Departments are loaded eagerly so they are present on each clinic when
        // AutoMapper builds the list items.
        var clinics = _context.Clinics.Include(x => x.City)
            .Include(x => x.Departments).AsQueryable();
        if (!string.IsNullOrWhiteSpace(name))
        {
            clinics = clinics.Where(x => x.Name.Contains(name));
        }
        // The name filter, if any, runs in the database. The matching clinics are then fully
        // loaded before mapping.
        var clinicsList = await clinics
            .AsNoTracking()
            .ToListAsync();

        var result = _mapper.Map<IEnumerable<ClinicListForResponse>>(clinicsList);

        return result;
    }

    public async Task<ClinicForResponse> GetClinicAsync(int id)
    {
        var clinics = await _context.Clinics.Include(x => x.City)
           .FirstOrDefaultAsync(x => x.Id == id);

        if (clinics is null)
            throw new BadRequestException("اطلاعات کلینیک یافت نشد");

        return _mapper.Map<ClinicForResponse>(clinics);
    }

    public async Task DeleteAsync(int id)
    {
        // Banks and City are loaded but never inspected. Whether the clinic is in use is decided
        // by the database when the delete is saved.
        var clinic = await _context.Clinics
            .Include(x => x.Banks)
            .Include(x => x.City)
            .FirstOrDefaultAsync(x => x.Id == id);

        if (clinic is null)
            throw new BadRequestException("اطلاعات کلینیک یافت نشد");

        _context.Clinics.Remove(clinic);

        try
        {
            await _context.SaveChangesAsync();
        }
        catch (DbUpdateException)
        {
            throw new BadRequestException("اطلاعات این کلینیک در برنامه استفاده شده است و قابل حذف نمی باشد");
        }
    }

    public async Task<ClinicUniqueIdDto> GetUniqueId(int id)
    {
        // Runs before the lookup, so a caller who is not a super admin fails whatever id is given.
        await _userService.ValidateUserIsSuperAdmin(null);
        var result = await _context.Clinics.Where(p => p.Id == id).Select(x => x.UniqeId).FirstOrDefaultAsync();
        // When no clinic has this id, FirstOrDefaultAsync over a Guid column returns Guid.Empty,
        // so Empty here means not found.
        if (result != Guid.Empty)
            return new ClinicUniqueIdDto(result.ToString());
        else
            throw new BadRequestException("کلینیک مورد نظر پیدا نشد");
    }
}
