/*
 * Links secretary users to doctors inside the caller's center. Each method reads the scope from
 * centerService.GetCenterId(). Reads and deletes go through FilterCenter, and new links are
 * stamped with the caller's ClinicId and OfficeId, so listing and removal act only on rows that
 * pass the center filter. Failures are thrown as BadRequestException.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class DoctorSecretaryService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    : IDoctorSecretaryService, IScopedDependency
{
    public async Task AddDoctorSecretaryAsync(AddDoctorSecretaryDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var isValidDr = await context.Doctors.AnyAsync(x => x.Id == request.DoctorId);
        if (!isValidDr)
        {
            throw new BadRequestException("کد پزشک صحیح نمی باشد");
        }
        var centerInfo = centerService.GetCenterId();

        // Every requested id must exist as a user; the missing ids are joined into one error, so
        // nothing is saved if any id is unknown.
        var existSecretaryIds = await context.Users.Where(x => request.SecretaryIds.Contains(x.Id)).Select(x => x.Id)
            .ToListAsync();
        var notExistSecretaryIds = request.SecretaryIds.Except(existSecretaryIds).ToList();
        if (notExistSecretaryIds.Any())
        {
            throw new BadRequestException($"منشی با کد {string.Join(',',notExistSecretaryIds)} یافت نشد");
        }

        // Ids already linked to this doctor in the current center are skipped, so repeating a call
        // adds only new links. Duplicates inside one request are not collapsed, and each copy
        // becomes its own row.
        var currentSecretaryIds = await context.DoctorsSecretaries.FilterCenter(centerInfo)
            .Where(x => x.DoctorId == request.DoctorId).Select(x => x.SecretaryId).ToListAsync();
        var doctorsSecretaries = request.SecretaryIds.Where(x => !currentSecretaryIds.Contains(x))
            .Select(secretaryId => new DoctorsSecretary()
            {
                SecretaryId = secretaryId,
                DoctorId = request.DoctorId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId
            });
        context.DoctorsSecretaries.AddRange(doctorsSecretaries);
        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<SecretaryListResponse>> GetDoctorSecretariesAsync(GetDoctorSecretariesDto dto)
    {
        var centerInfo = centerService.GetCenterId();

        // AsNoTracking is used because the rows are only mapped to responses, and Secretary is
        // included for that mapping.
        var secretaries = context.DoctorsSecretaries.FilterCenter(centerInfo).Where(x => x.DoctorId == dto.DrId).AsNoTracking()
            .Include(x => x.Secretary).AsQueryable();

        return mapper.Map<IEnumerable<SecretaryListResponse>>(await secretaries.ToListAsync());
    }

    public async Task DeleteDoctorSecretaryAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();

        // Filtering by center before matching the id makes a row from another center look the same
        // as a missing one.
        var doctorSecretary = await context.DoctorsSecretaries.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (doctorSecretary == null)
        {
            throw new BadRequestException("اطلاعات منشی پزشک یافت نشد");
        }

        context.DoctorsSecretaries.Remove(doctorSecretary);
        await context.SaveChangesAsync();
    }

    public async Task DeleteDoctorsSecretariesAsync(int[] id)
    {
        var centerInfo = centerService.GetCenterId();

        // Ids that match nothing in the caller's center are ignored, and an empty array removes
        // nothing but still calls SaveChangesAsync.
        var doctorSecretary = await context.DoctorsSecretaries.FilterCenter(centerInfo)
            .Where(x=>id.Any(d=>d==x.Id)).ToListAsync();
        if (doctorSecretary == null)
        {
            throw new BadRequestException("اطلاعات منشی پزشک یافت نشد");
        }

        context.DoctorsSecretaries.RemoveRange(doctorSecretary);
        await context.SaveChangesAsync();
    }
}
