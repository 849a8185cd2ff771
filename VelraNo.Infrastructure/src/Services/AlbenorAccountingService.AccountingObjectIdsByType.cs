/*
 * Returns the ids of accounting objects that belong to the current center (its clinic and office)
 * and match one kind of counterparty. Kinds that have their own key column on the accounting
 * object keep rows where that column is set. Person kinds first load the user ids of people linked
 * to the center, then keep accounting objects whose UserId is one of them. Any kind without a case
 * gets an empty list.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using AccountingObjectType = VelraNo.Shared.AppEnums.AccountingObjectType;

namespace VelraNo.Infrastructure.Services;

public partial class AlbenorAccountingService : IAlbenorAccountingService, IScopedDependency
{
    public async Task<List<int>> GetAccountingObjectListByTypeAsync(AccountingObjectType type)
    {
        // centerId supplies both ClinicId and OfficeId; every case below reuses it, so all results
        // stay inside the same center.
        var centerId = _centerService.GetCenterId();
        // This only builds a query; nothing runs until a case adds its filter and calls
        // ToListAsync.
        var accounting = _context.AccountingObjects
            .Where(x => x.ClinicId == centerId.ClinicId
                        && x.OfficeId == centerId.OfficeId);
        switch (type)
        {
            // Each of these kinds is a null check on one column, so an object with several of
            // these columns set would be returned under each matching kind.
            case AccountingObjectType.Insurance:
                return await accounting
                    .Where(x => x.InsuranceId != null)
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.Bank:
                return await accounting
                    .Where(x => x.BankId != null)
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            // Other is matched by AccountingPersonId.
            case AccountingObjectType.Other:
                return await accounting
                    .Where(x => x.AccountingPersonId != null)
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.AdministrativeCost:
                return await accounting
                    .Where(x => x.AdministrativeCostId != null)
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.SupplementInsurance:
                return await accounting
                    .Where(x => x.SupplementInsuranceId != null)
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            // Doctors are tied to the center through their departments, so both the clinic and the
            // office of the department must match centerId.
            case AccountingObjectType.Doctor:
                // This is a separate round trip: the user ids are loaded into memory first, and
                // Contains in the next query is translated into an IN list over them. A doctor in
                // several departments gives a repeated id, which does not change the result.
                var doctorUserIds =await _context.DoctorDepartments
                    .Where(x => x.Department.OfficeId == centerId.OfficeId
                                && x.Department.ClinicId == centerId.ClinicId)
                    .Select(x => x.Doctor.UserId)
                    .ToListAsync();
                return await accounting
                    .Where(x => x.UserId != null && doctorUserIds.Contains(x.UserId.Value))
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.Patient:
                // Patients are narrowed with FilterCenter on CenterPatients rather than through
                // departments.
                var patientUserIds = await _context.CenterPatients
                    .FilterCenter(centerId)
                    .Select(x => x.Patient.UserId)
                    .ToListAsync();
                return await accounting
                    .Where(x => x.UserId != null && patientUserIds.Contains(x.UserId.Value))
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.Secretary:
                // SecretaryId itself is compared with the accounting object's UserId.
                var secretaryUserIds = await _context.SecretaryDepartments
                    .Where(x => x.Department.OfficeId == centerId.OfficeId
                                && x.Department.ClinicId == centerId.ClinicId)
                    .Select(x => x.SecretaryId)
                    .ToListAsync();
                return await accounting
                    .Where(x => x.UserId != null && secretaryUserIds.Contains(x.UserId.Value))
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.Assistant:
                var assistantUserIds = await _context.AssistantDepartments
                    .Where(x => x.Department.OfficeId == centerId.OfficeId
                                && x.Department.ClinicId == centerId.ClinicId)
                    .Select(x => x.AssistantId)
                    .ToListAsync();
                return await accounting
                    .Where(x => x.UserId != null && assistantUserIds.Contains(x.UserId.Value))
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            case AccountingObjectType.Employee:
                // Employees are narrowed with FilterCenter, and EmployeeId is compared with
                // UserId.
                var employeeUserIds = await _context.EmployeeCenters
                    .FilterCenter(centerId)
                    .Select(x => x.EmployeeId)
                    .ToListAsync();
                return await accounting
                    .Where(x => x.UserId != null && employeeUserIds.Contains(x.UserId.Value))
                    .Select(x => x.AccountingObjectId)
                    .ToListAsync();
            // An unhandled kind returns an empty list without querying the database.
            default:
                return
                [
                ];
        }
    }
}
