/*
 * Manages assistants' bank accounts within the caller's center. Each call gets the current center
 * from ICenterService, and every read, update or delete finds rows only through FilterCenter on
 * it, so a row of another center reads as not found. Create and update both run the same assistant
 * check against Users before writing. Failures surface as BadRequestException. Two helpers list
 * enum values as id/title pairs for selection lists.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AssistantBank;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class AssistantBankService : IScopedDependency, IAssistantBankService
{
    #region ctor
    private ApplicationDbContext _context;
    private IMapper _mapper;
    private ICenterService _centerService;

    public AssistantBankService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context   = context;
        _mapper    = mapper;
        _centerService = centerService;
    }
    #endregion

    #region Commands
    /// <summary>
    /// Validates the assistant first, then inserts and saves. The returned entity carries any key
    /// the save assigned.
    /// </summary>
    public async Task<Bank> CreateAsync(CreateAssistantBankDto request)
    {
        await ValidateBank(request);

        // The center is copied onto the row at creation (its clinic or office, which the reads
        // filter on) and never refreshed by UpdateAsync. No entity or center DTO holds a branch,
        // center name, phones, address or logo, so no such snapshot is kept.
        var center = _centerService.GetCenterId()!;
        var item = new Bank
        {
            Name = request.Name,
            ClinicId = center.ClinicId,
            OfficeId = center.OfficeId,
            AccountClassification = request.AccountClassification,
            AccountNumber = request.AirplayNumber,
            AssistantId = request.AssistantId,
            AccountTypeId = request.BankAccountType
        };

        await _context.Banks.AddAsync(item);
        await _context.SaveChangesAsync();

        return item;
    }

    public async Task UpdateAsync(UpdateAssistantBankDto request)
    {
        var center = _centerService.GetCenterId()!;
        // The lookup runs before validation, so a missing or other-center row throws before the
        // assistant is checked.
        var model = await _context.Banks.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (model == null)
        {
            throw new BadRequestException("اطلاعات حساب یافت نشد");
        }

        // The update request is mapped to the create DTO so that both paths share ValidateBank.
        // Only AssistantId is read there.
        await ValidateBank(_mapper.Map<CreateAssistantBankDto>(request));


        model.Name = request.Name;
        model.AccountClassification = request.AccountClassification;
        model.AccountNumber = request.AirplayNumber;
        model.AssistantId = request.AssistantId;
        model.AccountTypeId = request.BankAccountType;
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetAssistantBanksDto>> GetAsync(int assistantId, string name)
    {
        var center = _centerService.GetCenterId()!;

        var query = _context.Banks.FilterCenter(center)
                           .Where(x => x.AssistantId == assistantId)
                           .AsQueryable();

        // A null, empty or whitespace name skips this filter and returns all of the assistant's
        // accounts in the center.
        if (!string.IsNullOrWhiteSpace(name))
        {
            query = query.Where(x => x.Name.Contains(name));
        }

        // ProjectTo builds the mapping into the query itself, so the database returns only what
        // the DTO needs.
        return await query.ProjectTo<GetAssistantBanksDto>(_mapper.ConfigurationProvider)
                          .ToListAsync();
    }

    public async Task<GetAssistantBanksDto> GetByIdAsync(int id)
    {
        var center = _centerService.GetCenterId()!;
        // Unlike GetAsync, this loads the full entity and maps it in memory.
        var item = await _context.Banks.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == id);
        if (item == null)
        {
            throw new BadRequestException("اطلاعات حساب یافت نشد");
        }

        return _mapper.Map<GetAssistantBanksDto>(item);
    }


    public async Task DeleteAsync(int id)
    {
        var center = _centerService.GetCenterId()!;
        var item = await _context.Banks.FilterCenter(center).FirstOrDefaultAsync(x => x.Id == id);
        if (item == null)
        {
            throw new BadRequestException("اطلاعات حساب یافت نشد");
        }

        // Any exception from removing or saving, whatever its cause, is replaced by the same
        // BadRequestException, and the original exception is discarded.
        try
        {
            _context.Banks.Remove(item);
            await _context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این حساب در برنامه استفاده شده است و قابل حذف نمی باشد");
        }
    }

    /// <summary>
    /// Produces one item per enum value, with the numeric value as Id and its display name as
    /// Title. Cast&lt;int&gt; relies on the enum having an int underlying type.
    /// </summary>
    public IEnumerable<SelectListResponseDto> GetAccountClassification()
        => Enum.GetValues(typeof(BankAccountClassification))
               .Cast<int>()
               .Select(p => new SelectListResponseDto
               {
                   Id    = p,
                   Title = ((BankAccountClassification)p).GetDisplayName()
               })
               .ToList();

    public IEnumerable<SelectListItemDto> GetAccountTypes()
        => Enum.GetValues(typeof(BankAccountType))
               .Cast<int>()
               .Select(p => new SelectListItemDto
               {
                   Id    = p,
                   Title = ((BankAccountType)p).GetDisplayName()
               })
               .ToList();

    #endregion

    #region Help
    private async Task ValidateBank(CreateAssistantBankDto request)
    {
        // AllAsync is true when no user has the given id, including when Users is empty. So,
        // despite its name, exists means the assistant is missing and the call throws. For
        // example, AssistantId 7 with users 1 to 5 gives true and throws.
        var exists = await _context.Users.AllAsync(x => x.Id != request.AssistantId);
        if (exists)
        {
            throw new BadRequestException("کد دستیار وارد شده صحیح نمی باشد");
        }

    }
    #endregion
}
