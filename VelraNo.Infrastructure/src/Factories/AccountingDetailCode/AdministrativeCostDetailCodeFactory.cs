/*
 * Builds the automatically added accounting object for one administrative cost within a given
 * clinic and office. It reads the cost's title and throws a BadRequestException if no cost has
 * that id. It returns an empty list when an auto-added object for the same cost, clinic and office
 * is already stored, otherwise a one-item list. Nothing is saved here; the caller receives unsaved
 * entities.
 */
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode;

internal class AdministrativeCostDetailCodeFactory : IDetailCodeGeneratorFactory
{
    private ApplicationDbContext _dbContext;

    public AdministrativeCostDetailCodeFactory(ApplicationDbContext context)
    {
        _dbContext = context;
    }

    public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
    {
        // Only the title is projected, because it is the one column used, to name the new object.
        var administrativeCost = await _dbContext.AdministrativeCosts.Where(x => x.Id == id)
            .Select(x => new { x.Title }).FirstOrDefaultAsync();
        if (administrativeCost == null)
            throw new Application.Exceptions.BadRequestException(
                $"اطلاعات هزینه مرکز  با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
        // Manually added objects (AutoAdded false) are ignored, so only an earlier auto-added
        // object for this cost, clinic and office suppresses a new one.
        var accountingObject = await
            _dbContext.AccountingObjects.AnyAsync(x =>
                x.AdministrativeCostId == id &&
                x.AutoAdded && x.ClinicId == baseCenterDto.ClinicId && x.OfficeId == baseCenterDto.OfficeId);

        if (accountingObject)
            return new List<AccountingObject>();

        return new List<AccountingObject>()
        {
            new()
            {
                AdministrativeCostId = id,
                ClinicId = baseCenterDto.ClinicId,
                OfficeId = baseCenterDto.OfficeId,
                AutoAdded = true,
                Name = administrativeCost.Title,
            }
        };
    }
}
