/*
 * Lists the entities of one accounting-object type in the current center that have no linked
 * accounting object yet. It loads the local links for that type and checks them against the remote
 * accounting service. Links the service no longer returns are deleted locally, so their entities
 * count as unlinked again. The remaining linked ids are then excluded from the type's entity
 * table, and what is left is returned.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Accounting;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.AlbenorAccounting;
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using AccountingObjectType = VelraNo.Shared.AppEnums.AccountingObjectType;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    public async Task<List<NoneGeneratedAccObjectResponseDto>> GetNoneAccObject(AccountingObjectType accType)
    {
        // The center value scopes the local links, the stale-link delete and most of the final
        // entity queries, so each call works on one center only.
        var centerInfo = _centerService.GetCenterId();
        
        var existAccObj = _context.AccountingObjects.FilterCenter(centerInfo);

        // Each case keeps the accounting-object id next to the linked entity id; the first is
        // checked remotely and the second excludes entities later. Doctor, Patient, Assistant,
        // Secretary and Employee all read UserId, and any other type yields an empty list.
        var currentAccounts = accType switch
        {
            AccountingObjectType.AdministrativeCost => (await existAccObj.Where(x => x.AdministrativeCostId != null).Select(x => new { x.AccountingObjectId , Id = x.AdministrativeCostId!.Value }).ToListAsync()),
            AccountingObjectType.Bank => (await existAccObj.Where(x => x.BankId != null).Select(x => new { x.AccountingObjectId , Id = x.BankId!.Value }).ToListAsync()),
            AccountingObjectType.Doctor or AccountingObjectType.Patient or AccountingObjectType.Assistant or AccountingObjectType.Secretary or AccountingObjectType.Employee => (await existAccObj.Where(x => x.UserId != null).Select(x => new { x.AccountingObjectId , Id = x.UserId!.Value }).ToListAsync()),
            AccountingObjectType.Insurance => (await existAccObj.Where(x => x.InsuranceId != null).Select(x => new { x.AccountingObjectId , Id = x.InsuranceId!.Value }).ToListAsync()),
            AccountingObjectType.SupplementInsurance => (await existAccObj.Where(x => x.SupplementInsuranceId != null).Select(x => new { x.AccountingObjectId , Id = x.SupplementInsuranceId!.Value }).ToListAsync()),
            _ => []
        };

        // If the remote lookup or the delete throws, the exception is ignored and currentAccounts
        // keeps whatever it held at that moment.
        try
        {
            // Ids are de-duplicated because several local rows may point at the same accounting
            // object; the service returns the objects it still holds.
            var accs = await GetAccountingObjectsListAsync(new GetAccountingObjectsDto { Ids = currentAccounts.Select(x => x.AccountingObjectId).Distinct().ToList() });

            var accsShouldRemove = new List<int>();
            // The loop runs over a copy because it removes items from currentAccounts, which would
            // break enumeration of the list itself.
            foreach (var item in currentAccounts.ToList())
            {
                // For example, with local links to objects 5 and 7 where the service returns only
                // 5, object 7 is queued for deletion and dropped from currentAccounts.
                if (accs.All(x => x.Id != item.AccountingObjectId))
                {
                    accsShouldRemove.Add(item.AccountingObjectId);
                    currentAccounts.Remove(item);
                }
            }

            if (accsShouldRemove.Any())
            {
                // ExecuteDeleteAsync runs one delete in the database without loading or tracking
                // the rows, filtered by the center again.
                await _context.AccountingObjects.FilterCenter(centerInfo).Where(x => accsShouldRemove.Contains(x.AccountingObjectId)).ExecuteDeleteAsync();
            }
        }
        catch
        {
            // ignored
        }
        
        // Only entity ids are needed from here on; any entity whose id is in this list is left out
        // of the result.
        var currentAccountIds = currentAccounts.Select(x => x.Id).ToList();

        // Insurance and SupplementInsurance are not filtered by center, while Doctor, Assistant
        // and Secretary are scoped through their department's clinic and office. Doctor and
        // Patient are excluded by their user id but returned with their own id. Distinct collapses
        // repeated rows, for example a doctor in two departments of the center, who would
        // otherwise appear twice.
        return accType switch
        {
            AccountingObjectType.Insurance => await _context.Insurances.Where(x => currentAccountIds.All(a => a != x.Id)).Select(x => new NoneGeneratedAccObjectResponseDto(x.Id, x.Name, AccountingObjectType.Insurance)).ToListAsync(),
            AccountingObjectType.SupplementInsurance => await _context.SupplementaryInsurances.Where(x => currentAccountIds.All(a => a != x.Id)).Select(x => new NoneGeneratedAccObjectResponseDto(x.Id, x.Title, AccountingObjectType.SupplementInsurance)).ToListAsync(),
            AccountingObjectType.Bank => await _context.Banks.FilterCenter(centerInfo).Where(x => currentAccountIds.All(a => a != x.Id)).Select(x => new NoneGeneratedAccObjectResponseDto(x.Id, x.Name, AccountingObjectType.Bank)).ToListAsync(),
            AccountingObjectType.Doctor => await _context.DoctorDepartments.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && currentAccountIds.All(a => a != x.Doctor.UserId)).Select(x => new NoneGeneratedAccObjectResponseDto(x.DoctorId, x.Doctor.User.FirstName + " " + x.Doctor.User.LastName, AccountingObjectType.Doctor) { DoctorId = (int?)x.DoctorId }).Distinct().ToListAsync(),
            AccountingObjectType.Patient => await _context.CenterPatients.FilterCenter(centerInfo).Where(x => currentAccountIds.All(a => a != x.Patient.UserId)).Select(x => new NoneGeneratedAccObjectResponseDto(x.PatientId, x.Patient.User.FirstName + " " + x.Patient.User.LastName, AccountingObjectType.Patient) { PatientId = (int?)x.PatientId }).Distinct().ToListAsync(),
            AccountingObjectType.Assistant => await _context.AssistantDepartments.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && currentAccountIds.All(a => a != x.AssistantId)).Select(x => new NoneGeneratedAccObjectResponseDto(x.AssistantId, x.Assistant.FirstName + " " + x.Assistant.LastName, AccountingObjectType.Assistant)).Distinct().ToListAsync(),
            AccountingObjectType.Secretary => await _context.SecretaryDepartments.Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId && currentAccountIds.All(a => a != x.SecretaryId)).Select(x => new NoneGeneratedAccObjectResponseDto(x.SecretaryId, x.Secretary.FirstName + " " + x.Secretary.LastName, AccountingObjectType.Secretary)).Distinct().ToListAsync(),
            AccountingObjectType.Employee => await _context.EmployeeCenters.FilterCenter(centerInfo).Where(x => currentAccountIds.All(a => a != x.EmployeeId)).Select(x => new NoneGeneratedAccObjectResponseDto(x.EmployeeId, x.Employee.FirstName + " " + x.Employee.LastName, AccountingObjectType.Employee)).Distinct().ToListAsync(),
            AccountingObjectType.AdministrativeCost => await _context.AdministrativeCosts.FilterCenter(centerInfo).Where(x => currentAccountIds.All(a => a != x.Id)).Select(x => new NoneGeneratedAccObjectResponseDto(x.Id, x.Title, AccountingObjectType.AdministrativeCost)).Distinct().ToListAsync(),
            _ => new List<NoneGeneratedAccObjectResponseDto>()
        };
    }
}
