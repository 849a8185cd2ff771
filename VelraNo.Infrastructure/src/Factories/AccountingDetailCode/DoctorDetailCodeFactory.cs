/*
 * Builds the auto-added accounting object for a doctor in one clinic and office. Create reads the
 * doctor's user id and name, throws if the doctor is absent, and returns an empty list when an
 * auto-added object for that user, clinic and office already exists. Otherwise it returns one new,
 * unsaved object.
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

internal class DoctorDetailCodeFactory : IDetailCodeGeneratorFactory
{
    private readonly ApplicationDbContext _context;

    public DoctorDetailCodeFactory(ApplicationDbContext context)
    {
        _context = context;
    }

    public async Task<List<AccountingObject>> Create(int id, BaseCenterDto baseCenterDto)
    {
        // Projects only the linked user id and name fields rather than loading whole rows. An
        // unknown id yields null.
        var doctor = await _context.Doctors.Where(x => x.Id == id)
            .Select(x => new
            {
                x.UserId,
                x.User.FirstName,
                x.User.LastName
            })
            .FirstOrDefaultAsync();

        if (doctor == null)
        {
            throw new BadRequestException($"اطلاعات پزشک با کد {id} جهت ایجاد کد های حسابداری یافت نشد");
        }

        // Only auto-added objects for this user in the same clinic and office count, so manually
        // created objects for the user do not block a new one.
        var exist = await _context.AccountingObjects
            .AnyAsync(x =>
                x.UserId == (int?)doctor.UserId &&
                x.AutoAdded &&
                x.ClinicId == baseCenterDto.ClinicId &&
                x.OfficeId == baseCenterDto.OfficeId);

        if (exist)
        {
            // An empty list lets callers treat a repeat request as having nothing to add, rather
            // than as an error.
            return [];
        }

        return
        [
            new()
            {
                UserId = doctor.UserId,
                ClinicId = baseCenterDto.ClinicId,
                OfficeId = baseCenterDto.OfficeId,
                AutoAdded = true,
                Name = $"{doctor.FirstName} {doctor.LastName}",
                SubsidiaryAccounts = [AccountingHelper.GetAccountingObjectDefaultSubsidiaryId(AccountingObjectType.Doctor)]
            }
        ];
    }
}
