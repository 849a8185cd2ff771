/*
 * Manages a doctor's bank accounts within the caller's current center. It creates, updates, lists,
 * fetches, deletes, and builds select lists from two account enums. Create and update first check
 * the doctor id through ValidateBank. Every entity lookup is scoped with FilterCenter on the
 * center from ICenterService, so an id outside that center counts as not found. CreateAsync also
 * decides whether the new account becomes the default.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorBank;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class DoctorBankService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterService centerService) : IScopedDependency, IDoctorBankService
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterService _centerService = centerService;

    public async Task<Domain.Entities.Bank> CreateAsync(CreateDoctorBankDto request)
    {
        // An UpdateDoctorBankDto is accepted here too, so both create and update share this doctor
        // check.
        await ValidateBank(request);
        var centerInfo = _centerService.GetCenterId();

        // The count covers accounts in the current center scope. When a clinic is set, it also
        // adds accounts in the clinic-only scope built from ClinicId with no office.
        var count = await _context.Banks.FilterCenter(centerInfo)
            .CountAsync();

        if (centerInfo.ClinicId != null)
        {
            count += await _context.Banks.FilterCenter(new BaseCenterDto(centerInfo.ClinicId, null))
                .CountAsync();
        }

        var newEntity = _mapper.Map<Domain.Entities.Bank>(request);

        // A missing clinic or office is stored as 0, not null.
        newEntity.ClinicId = centerInfo.ClinicId ?? 0;
        newEntity.OfficeId = centerInfo.OfficeId ?? 0;
        newEntity.DoctorId = request.DoctorId;
        newEntity.IsActive = true;
        // The new account becomes the default only when both counts are zero. For example, with 0
        // center accounts and 2 clinic-level accounts, count is 2 and IsDefault is false.
        newEntity.IsDefault = count == 0;

        _context.Banks.Add(newEntity);
        await _context.SaveChangesAsync();
        return newEntity;
    }

    public async Task UpdateAsync(UpdateDoctorBankDto request)
    {
        await ValidateBank(request);

        var centerInfo = _centerService.GetCenterId();
        var currentEntity =
            await _context.Banks.FilterCenter(centerInfo).FirstOrDefaultAsync(x =>
                x.Id == request.Id);

        if (currentEntity == null)
        {
            throw new BadRequestException("اطلاعات حساب یافت نشد");
        }

        // The request's values are mapped onto the tracked entity, so SaveChangesAsync writes only
        // the changed columns.
        _mapper.Map(request, currentEntity);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetDoctorBanksDto>> GetAsync(int doctorId, string? name)
    {
        var centerInfo = _centerService.GetCenterId();

        var banks = _context.Banks.FilterCenter(centerInfo).Where(x => x.DoctorId == doctorId)
            .AsQueryable();

        // The name filter is optional. Blank or whitespace input returns every account of the
        // doctor in this center.
        if (!string.IsNullOrWhiteSpace(name))
        {
            banks = banks.Where(x => x.Name.Contains(name));
        }

        // ProjectTo builds the DTO inside the SQL query, so no entities are loaded or tracked.
        var result = await banks.ProjectTo<GetDoctorBanksDto>(_mapper.ConfigurationProvider)
            .ToListAsync();

        return result;
    }

    public async Task<GetDoctorBanksDto> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var info = await _context.Banks.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);

        if (info == null)
        {
            throw new BadRequestException("اطلاعات حساب یافت نشد");
        }

        return _mapper.Map<GetDoctorBanksDto>(info);
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var info = await _context.Banks.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);

        if (info == null)
        {
            throw new BadRequestException("اطلاعات حساب یافت نشد");
        }

        // Any exception from removing or saving becomes a BadRequestException saying the account
        // is in use. The original exception is not passed on.
        try
        {
            _context.Banks.Remove(info);
            await _context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این حساب در برنامه استفاده شده است و قابل حذف نمی باشد");
        }
    }

    /// <summary>
    /// Each enum value gives one item, with its integer value as Id and its display name as Title,
    /// in the order Enum.GetValues returns.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetAccountClassification() =>
        Enum.GetValues(typeof(BankAccountClassification)).Cast<int>().Select(p =>
            new SelectListResponseDto
            {
                Id = p,
                Title = ((BankAccountClassification)p).GetDisplayName()
            }).ToList();

    public IEnumerable<SelectListItemDto> GetAccountTypes() => Enum.GetValues(typeof(BankAccountType))
        .Cast<int>()
        .Select(p => new SelectListItemDto { Id = p, Title = ((BankAccountType)p).GetDisplayName() })
        .ToList();

    private async Task ValidateBank(CreateDoctorBankDto request)
    {
        // AllAsync is true when no doctor has the requested id, and also when the Doctors table is
        // empty. So a true result means the doctor was not found and throws.
        var doctorIsExist =
            await _context.Doctors.AllAsync(x => x.Id != request.DoctorId);

        if (doctorIsExist)
        {
            throw new BadRequestException("کد پزشک وارد شده صحیح نمی باشد");
        }
    }
}
