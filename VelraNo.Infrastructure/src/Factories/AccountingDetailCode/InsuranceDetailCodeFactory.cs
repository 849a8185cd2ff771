/*
 * For one insurance record and one clinic/office pair, works out which auto-added accounting
 * objects still need creating. Create loads only the insurance name and throws BadRequestException
 * when no insurance has the given id. If an auto-added object for that insurance, clinic and
 * office already exists, it returns an empty list; otherwise it returns a list with one new
 * object. Nothing is added to the context or saved here, so persisting the result is the caller's
 * job.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode
{
    internal class InsuranceDetailCodeFactory : IDetailCodeGeneratorFactory
    {
        private readonly ApplicationDbContext dbContext;

        public InsuranceDetailCodeFactory(ApplicationDbContext context)
        {
            dbContext = context;
        }

        public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
        {
            // Only Name is projected, so a null result means no insurance row has this id.
            var insurance = await dbContext.Insurances
                                    .Where(x => x.Id == id)
                                    .Select(x => new { x.Name })
                                    .FirstOrDefaultAsync();
            if (insurance == null)
            {
                throw new BadRequestException($"اطلاعات بیمه با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
            }
            // The check requires AutoAdded to be true, so an object entered by hand for the same
            // insurance and center does not stop an auto-added one from being built. Both ClinicId
            // and OfficeId must match, so each center gets its own object.
            bool exsistsAccountingObjects = await dbContext.AccountingObjects
                                                          .AnyAsync(x => x.InsuranceId == id &&
                                                                         x.AutoAdded == true &&
                                                                         x.ClinicId == baseCenterDto.ClinicId &&
                                                                         x.OfficeId == baseCenterDto.OfficeId);
            if (exsistsAccountingObjects)
            {
                // Returning an empty list instead of throwing lets callers call this again without
                // creating duplicates.
                return [];
            }
            else
            {
                return
               [
                          new AccountingObject
                          {
                              InsuranceId = id,
                              ClinicId = baseCenterDto.ClinicId,
                              OfficeId = baseCenterDto.OfficeId,
                              AutoAdded = true,
                              Name = insurance.Name
                          }
               ];
            }
        }
    }
}
