/*
 * Builds the automatically added accounting object for a secretary user in one clinic and office.
 * It reads the user's name, throws if no matching secretary exists, and returns an empty list when
 * an auto-added object for that user, clinic and office is already stored. Otherwise it returns
 * one new object without saving it.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode;

internal class SecretaryDetailCodeFactory : IDetailCodeGeneratorFactory
{
    private readonly ApplicationDbContext _context;

    public SecretaryDetailCodeFactory(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
    {
        // The filter requires a Secretary entry in UserTypes, so an existing user of another type
        // also fails the lookup. Only the two name fields are fetched.
        var info = await _context.Users
            .Where(x => x.Id == id && x.UserTypes.Any(t => t.UserTypeId == VelraNo.Shared.AppEnums.AppUserType.Secretary))
            .Select(x => new { x.FirstName, x.LastName })
            .FirstOrDefaultAsync();

        if (info is null)
            throw new BadRequestException($"اطلاعات منشی با کد {id} جهت ایجاد کد های حسابداری یافت نشد");

        // The duplicate check covers only auto-added rows for this user in this exact clinic and
        // office. The same secretary in a different office still gets a new object.
        var exists = await _context.AccountingObjects
            .AnyAsync(x => x.UserId == id && x.AutoAdded == true && x.ClinicId == baseCenterDto.ClinicId &&
                           x.OfficeId == baseCenterDto.OfficeId);

        if (exists)
            return [];

        return
        [
            new AccountingObject
            {
                // For example, first name X and last name Y give the name "X Y". The single
                // subsidiary account is the default id for the Secretary accounting object type.
                UserId = id,
                ClinicId = baseCenterDto.ClinicId,
                OfficeId = baseCenterDto.OfficeId,
                AutoAdded = true,
                Name = info.FirstName + " " + info.LastName,
                SubsidiaryAccounts = [AccountingHelper.GetAccountingObjectDefaultSubsidiaryId(VelraNo.Shared.AppEnums.AccountingObjectType.Secretary)]
            }
        ];
    }
}
