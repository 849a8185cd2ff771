/*
 * For one patient and a clinic/office pair, builds the auto-added accounting object, keyed by the
 * patient's user rather than the patient id. Create reads the patient's UserId and the user's
 * first and last name in one query and throws BadRequestException when no patient matches. It
 * returns an empty list when an auto-added object for that user and center already exists.
 * Otherwise it returns one new object that carries the default patient subsidiary account. The
 * object is only built here and is not added to the context.
 */
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Factories.AccountingDetailCode;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Factories.AccountingDetailCode;

internal class PatientsDetailCodeFactory : IDetailCodeGeneratorFactory
{
    private readonly ApplicationDbContext dbContext;

    public PatientsDetailCodeFactory(ApplicationDbContext context)
    {
        dbContext = context;
    }

    public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
    {
        var patient = await dbContext.Patients
                            .Where(x => x.Id == id)
                            .Select(x => new { x.UserId, x.User.FirstName, x.User.LastName })
                            .FirstOrDefaultAsync();
        if (patient == null)
        {
            throw new BadRequestException($"اطلاعات بیمار با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
        }
        // The duplicate check matches on UserId, not the patient id, so any auto-added object for
        // this user in this clinic and office counts as existing.
        bool exsistsAccountingObjects = await dbContext.AccountingObjects
                                                      .AnyAsync(x => x.UserId == patient.UserId &&
                                                                     x.AutoAdded == true &&
                                                                     x.ClinicId == baseCenterDto.ClinicId &&
                                                                     x.OfficeId == baseCenterDto.OfficeId);
        if (exsistsAccountingObjects)
        {
            return [];
        }
        else
        {
            return
           [
                      new AccountingObject
                      {
                          UserId = patient.UserId,
                          ClinicId = baseCenterDto.ClinicId,
                          OfficeId = baseCenterDto.OfficeId,
                          AutoAdded = true,
                          Name = $"{patient.FirstName} {patient.LastName}",
                          SubsidiaryAccounts = [AccountingHelper.GetAccountingObjectDefaultSubsidiaryId(AccountingObjectType.Patient)]
                      }
           ];
        }
    }
}
