/*
 * Builds the auto-added accounting object for an employee, looked up directly as a user, in one
 * clinic and office. Create throws when no user has the id. It returns an empty list if an
 * auto-added object for that user, clinic and office already exists, otherwise one new, unsaved
 * object named after the user.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode;

internal class EmployeeDetailCodeFactory : IDetailCodeGeneratorFactory
{
    private readonly ApplicationDbContext _context;

    public EmployeeDetailCodeFactory(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
    {
        // Here the id is a user id, unlike the doctor lookup, which resolves a doctor to its user.
        // Only id and names are fetched.
        var employee = await _context.Users.Where(x => x.Id == id)
            .Select(x => new
            {
                x.Id,
                x.FirstName,
                x.LastName
            })
            .FirstOrDefaultAsync();

        if (employee == null)
        {
            throw new BadRequestException($"اطلاعات کارمند با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
        }

        // The duplicate check ignores non-auto-added objects and objects for other clinics or
        // offices.
        var exist = await _context.AccountingObjects
            .AnyAsync(x =>
                x.UserId == (int?)employee.Id &&
                x.AutoAdded &&
                x.ClinicId == baseCenterDto.ClinicId &&
                x.OfficeId == baseCenterDto.OfficeId);

        if (exist)
        {
            // A repeat call adds nothing.
            return [];
        }

        return
        [
            new()
            {
                UserId = employee.Id,
                ClinicId = baseCenterDto.ClinicId,
                OfficeId = baseCenterDto.OfficeId,
                AutoAdded = true,
                Name = $"{employee.FirstName} {employee.LastName}",
                SubsidiaryAccounts =
                    [AccountingHelper.GetAccountingObjectDefaultSubsidiaryId(AccountingObjectType.Employee)]
            }
        ];
    }
}
