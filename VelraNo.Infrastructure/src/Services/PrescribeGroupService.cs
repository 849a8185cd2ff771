/*
 * Manages prescription groups owned by the doctor linked to the current user: creating them with
 * their drugs and paraclinic items, editing, listing and deleting them. Every public method first
 * resolves the doctor through GetDoctorId and then limits its work to that doctor's groups.
 * Creation runs in a database transaction. The group row is saved before the drug list and the two
 * kinds of paraclinic lists are handed to separate services.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PrescribeGroup;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.DTOs.Responses.PrescribeGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Domain;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Infrastructure.Services;

public class PrescribeGroupService(ApplicationDbContext context, IMapper mapper, IUserService userService, IPrescribeGroupDrugService drugService, IPrescribeGroupParaClinicService paraClinicService) : IPrescribeGroupService, IScopedDependency
{
    public async Task<PrescribeGroup> CreateAsync(CreatePrescribeGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var doctorId = await GetDoctorId();
        var data = mapper.Map<PrescribeGroup>(request);
        data.DoctorId = doctorId;

        // With await using, leaving the method by an exception before CommitAsync disposes the
        // uncommitted transaction, so the group insert is rolled back.
        await using var transaction = await context.Database.BeginTransactionAsync();
        context.PrescribeGroups.Add(data);
        // Saving here gives data.Id a value that the child DTOs below use as their
        // PrescribeGroupId.
        await context.SaveChangesAsync();

        // Each list is optional; a null or empty list skips its service call.
        if (request.Drugs is { } && request.Drugs.Any())
        {
            await drugService.AddAsync(new CreatePrescribeGroupDrugDto
            {
                DoctorId = doctorId,
                PrescribeGroupId = data.Id,
                Drugs = request.Drugs
            });
        }

        if (request.SalamatParaclinics is { } && request.SalamatParaclinics.Any())
        {
            await paraClinicService.AddSalamatParaClinicAsync(new CreateSalamatPrescribeGroupParaClinicDto
            {
                DoctorId = doctorId,
                PrescribeGroupId = data.Id,
                Paraclinics = request.SalamatParaclinics
            });
        }

        if (request.TaminParaclinics is { } && request.TaminParaclinics.Any())
        {
            await paraClinicService.AddTaminParaClinicAsync(new CreateTaminPrescribeGroupParaClinicDto
            {
                DoctorId = doctorId,
                PrescribeGroupId = data.Id,
                Paraclinics = request.TaminParaclinics
            });
        }

        await transaction.CommitAsync();
        return data;
    }


    public async Task UpdateAsync(UpdatePrescribeGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var doctorId = await GetDoctorId();
        // Matching on DoctorId as well means a group of another doctor is reported as not found.
        var group = await context.PrescribeGroups.FirstOrDefaultAsync(x => x.Id == request.Id && x.DoctorId == doctorId);
        if (group == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Copies the request onto the tracked entity, so the following SaveChangesAsync writes
        // only the changed columns.
        mapper.Map(request, group);
        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetPrescribeGroupResponse>> GetAsync()
    {
        var doctorId = await GetDoctorId();
        // ProjectTo turns the mapping into the SQL select, so entities are not loaded or tracked.
        return await context.PrescribeGroups.Where(x => x.DoctorId == doctorId).ProjectTo<GetPrescribeGroupResponse>(mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var doctorId = await GetDoctorId();
        // Both collections are included so the emptiness check below sees their real contents.
        var group = await context.PrescribeGroups.Include(x => x.Drugs).Include(x => x.ParaClinics).FirstOrDefaultAsync(x => x.Id == id && x.DoctorId == doctorId);
        if (group == null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Deletion is refused while any drug or paraclinic item remains, so the caller must remove
        // them first.
        if (group.Drugs.Any() || group.ParaClinics.Any())
        {
            throw new BadRequestException("جهت حذف  این گروه ابتدا اقدام به حذف دارو ها و پاراکلینیک های آن نمایید");
        }

        context.PrescribeGroups.Remove(group);
        await context.SaveChangesAsync();
    }


    /// <summary>
    /// Maps the current user to a doctor Id and throws BadRequestException when the user has no
    /// doctor record; only the Id column is read.
    /// </summary>
    private async Task<int> GetDoctorId()
    {
        var userId = userService.CurrentUserId();
        var doctor = await context.Doctors.Where(x => x.UserId == userId).Select(x => new { x.Id }).FirstOrDefaultAsync();
        if (doctor == null)
        {
            throw new BadRequestException("این سرویس تنها توسط پزشکان قابل استفاده می باشد");
        }

        return doctor.Id;
    }
}
