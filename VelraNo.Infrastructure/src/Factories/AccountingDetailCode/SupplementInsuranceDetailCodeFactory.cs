/*
 * Builds the automatically added accounting object for a supplementary insurance in one clinic and
 * office. It reads the insurance title and throws if the id is unknown. It returns an empty list
 * when an auto-added object for that insurance, clinic and office is already stored, and otherwise
 * returns one unsaved object.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode;

internal class SupplementInsuranceDetailCodeFactory : IDetailCodeGeneratorFactory
{
    private readonly ApplicationDbContext _context;

    public SupplementInsuranceDetailCodeFactory(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
    {
        // This lookup has no type filter, so any existing supplementary insurance id passes. The
        // title becomes the object's name.
        var info = await _context.SupplementaryInsurances
            .Where(x => x.Id == id)
            .Select(x => new { x.Title })
            .FirstOrDefaultAsync();

        if (info is null)
            throw new BadRequestException($"اطلاعات بیمه تکمیلی با کد {id} جهت ایجاد کد های حسابداری یافت نشد");

        // Auto-added rows are matched per insurance, clinic and office, so repeated calls for the
        // same pair add nothing.
        var exists = await _context.AccountingObjects
            .AnyAsync(x => x.SupplementInsuranceId == id && x.AutoAdded == true && x.ClinicId == baseCenterDto.ClinicId &&
                           x.OfficeId == baseCenterDto.OfficeId);

        if (exists)
            return [];

        return
        [
            new AccountingObject
            {
                // Unlike the secretary factory, no SubsidiaryAccounts are assigned here.
                SupplementInsuranceId = id,
                ClinicId = baseCenterDto.ClinicId,
                OfficeId = baseCenterDto.OfficeId,
                AutoAdded = true,
                Name = info.Title
            }
        ];
    }
}
