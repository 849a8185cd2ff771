/*
 * Counts and checks staff membership of a clinic or office, reading department links for
 * secretaries, doctors and assistants and employee–center rows. GetNumberOfActiveUsersAsync runs
 * four separate queries and merges their ids in one HashSet, so it counts distinct ids. The
 * Is*DeletedAsync methods report whether all matching department links are soft-deleted. The
 * Is*ExistIn* methods report whether any link exists, regardless of IsDelete.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.License;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;
public class VelranoLicenseCenterService : IVelranoLicenseCenterService, IScopedDependency
{
    private readonly ApplicationDbContext _context;

    public VelranoLicenseCenterService(ApplicationDbContext context)
    {
        _context = context;
    }

    /// <summary>
    /// In every query, a ClinicId in the model selects by clinic, and OfficeId is used only when
    /// ClinicId is null. A model carrying both is therefore counted by its clinic.
    /// </summary>
    public async Task<int> GetNumberOfActiveUsersAsync(BaseCenterDto centerModel)
    {
        var userIds = new HashSet<int>();

        // Secretaries come from non-deleted links with no login condition. The two-branch OR makes
        // the same clinic-or-office choice as the ternaries below.
        var secretaries = await _context.SecretaryDepartments
            .Where(x => !x.IsDelete && (
                (centerModel.ClinicId.HasValue && x.Department.ClinicId == centerModel.ClinicId) ||
                (!centerModel.ClinicId.HasValue && x.Department.OfficeId == centerModel.OfficeId)))
            .Select(x => x.SecretaryId)
            .ToListAsync();

        userIds.UnionWith(secretaries);

        // Only doctors whose WithoutLogin is false count. The doctor's UserId, not DoctorId, is
        // added to the set.
        var doctors = await _context.DoctorDepartments
            .Where(x => !x.IsDelete && x.Doctor.WithoutLogin == false &&
                (centerModel.ClinicId.HasValue
                    ? x.Department.ClinicId == centerModel.ClinicId
                    : x.Department.OfficeId == centerModel.OfficeId))
            .Select(x => x.Doctor.UserId)
            .ToListAsync();

        userIds.UnionWith(doctors);

        // An assistant is left out when any of its AssistantDetails matches both the model's
        // ClinicId and OfficeId and has WithoutLogin true. Distinct drops repeats from several
        // departments before the rows are read.
        var assistantsWithoutLogin = await _context.AssistantDepartments
             .Where(x => !x.IsDelete && !x.Assistant.AssistantDetails.Any(d => d.ClinicId == centerModel.ClinicId && d.OfficeId == centerModel.OfficeId && d.WithoutLogin == true) &&

                 (centerModel.ClinicId.HasValue
                     ? x.Department.ClinicId == centerModel.ClinicId
                     : x.Department.OfficeId == centerModel.OfficeId))
                 .Select(x => x.AssistantId)
               .Distinct()
               .ToListAsync();
        userIds.UnionWith(assistantsWithoutLogin);

        var employeesInCenter = await _context.EmployeeCenters
            .Where(x => !x.IsDelete &&
                (centerModel.ClinicId.HasValue
                    ? x.ClinicId == centerModel.ClinicId
                    : x.OfficeId == centerModel.OfficeId))
            .Select(x => x.EmployeeId)
            .Distinct()
            .ToListAsync();

        userIds.UnionWith(employeesInCenter);

        // Ids are merged by value, so one returned by two queries counts once. For example,
        // secretaries {3, 5} and doctors {5, 9} give {3, 5, 9} and a count of 3.
        return userIds.Count;
    }


    public Task<bool> IsAssistantDeletedAsync(IsAssistantDeletedDto assistantDeletedDto)
    {
        // Links must match the assistant and both the clinic and office ids. AllAsync is true when
        // none match, so an assistant with no matching link is reported as deleted.
        return _context.AssistantDepartments
            .Where(x => x.AssistantId == assistantDeletedDto.AssistantId && x.Department.ClinicId == assistantDeletedDto.ClinicId
                && x.Department.OfficeId == assistantDeletedDto.OfficeId)
            .AllAsync(x => x.IsDelete);
    }

    public Task<bool> IsAssistantExistInClinicAsync(int assistantId, int clinicId)
    {
        // Soft-deleted links count here, so an assistant whose clinic link is soft-deleted still
        // counts as existing in that clinic.
        return _context.AssistantDepartments.AnyAsync(x => x.AssistantId == assistantId && x.Department.ClinicId == clinicId);
    }

    public Task<bool> IsAssistantExistInOfficeAsync(int assistantId, int officeId)
    {
        return _context.AssistantDepartments.AnyAsync(x => x.AssistantId == assistantId && x.Department.OfficeId == officeId);
    }

    /// <summary>
    /// This follows the same rule as IsAssistantDeletedAsync: the result is true when all matching
    /// links are soft-deleted or none match.
    /// </summary>
    public Task<bool> IsDoctorDeletedAsync(IsDoctorDeletedDto doctorDeletedDto)
    {
        return _context.DoctorDepartments
            .Where(x => x.DoctorId == doctorDeletedDto.DoctorId &&
                x.Department.ClinicId == doctorDeletedDto.ClinicId && x.Department.OfficeId == doctorDeletedDto.OfficeId)
            .AllAsync(x => x.IsDelete);
    }

    public Task<bool> IsDoctorExistInClinicAsync(int doctorId, int clinicId)
    {
        return _context.DoctorDepartments.AnyAsync(x => x.DoctorId == doctorId && x.Department.ClinicId == clinicId);
    }

    public Task<bool> IsDoctorExistInOfficeAsync(int doctorId, int officeId)
    {
        return _context.DoctorDepartments.AnyAsync(x => x.DoctorId == doctorId && x.Department.OfficeId == officeId);
    }

    public Task<bool> IsSecretaryDeletedAsync(IsSecretaryDeletedDto secretaryDeletedDto)
    {
        return _context.SecretaryDepartments
            .Where(x => x.SecretaryId == secretaryDeletedDto.SecretaryId &&
                x.Department.ClinicId == secretaryDeletedDto.ClinicId && x.Department.OfficeId == secretaryDeletedDto.OfficeId)
            .AllAsync(x => x.IsDelete);
    }

    public Task<bool> IsSecretaryExistInClinicAsync(int secretaryId, int clinicId)
    {
        return _context.SecretaryDepartments
            .AnyAsync(x => x.SecretaryId == secretaryId && x.Department.ClinicId == clinicId);
    }

    public Task<bool> IsSecretaryExistInOfficeAsync(int secretaryId, int officeId)
    {
        return _context.SecretaryDepartments
            .AnyAsync(x => x.SecretaryId == secretaryId && x.Department.OfficeId == officeId);
    }
}
