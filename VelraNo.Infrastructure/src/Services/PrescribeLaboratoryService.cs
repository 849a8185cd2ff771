/*
 * Stores laboratory items prescribed during a reception, replaces or lists them per reception, and
 * deletes single items. Additions and deletions write a log entry through the log service after
 * the database change is saved. UpdateAsync removes every item of the reception and then reuses
 * AddAsync for the new list.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.PrescribedLaboratory;
using VelraNo.Application.DTOs.Responses.PrescribeLaboratory;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class PrescribeLaboratoryService(ApplicationDbContext context, IMapper mapper, IAlbenorLogService log) : IPrescribeLaboratoryService, IScopedDependency
{
    public async Task AddAsync(AddPrescribedLaboratoryDto addPrescribedLaboratoryDto)
    {
        Ensure.ArgumentNotNull(addPrescribedLaboratoryDto, nameof(addPrescribedLaboratoryDto));

        // An empty list is rejected here; UpdateAsync checks for this first, so clearing a
        // reception there does not throw.
        if (addPrescribedLaboratoryDto.Paraclinics == null || !addPrescribedLaboratoryDto.Paraclinics.Any())
        {
            throw new BadRequestException("لیست خدمات تجویز شده نمی تواند خالی باشد");
        }

        // The reception is loaded both to confirm it exists and to take its PatientId for the log
        // entry.
        var reception = await context.Receptions.FindAsync(addPrescribedLaboratoryDto.ReceptionId);

        if (reception == null)
        {
            throw new BadRequestException("اطلاعات پذیرش یافت نشد");
        }


        // Mapped items carry no reception link, so ReceptionId is set on each one before saving.
        var laboratories = mapper.Map<List<Domain.Entities.PrescribedLaboratory>>(addPrescribedLaboratoryDto.Paraclinics);

        // Set the missing properties for each item
        laboratories.ForEach(i =>
        {
            i.ReceptionId = addPrescribedLaboratoryDto.ReceptionId;
        });

        await context.PrescribedLaboratories.AddRangeAsync(laboratories);
        await context.SaveChangesAsync();

        // The log is written only after SaveChangesAsync succeeds, so a failed insert leaves no
        // log entry.
        await log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.AddPrescribedLaboratory,
            ReceptionId = addPrescribedLaboratoryDto.ReceptionId,
            PatientId = reception.PatientId,
            DoctorId = addPrescribedLaboratoryDto.DoctorId,
            ClinicId = addPrescribedLaboratoryDto.ClinicId,
            OfficeId = addPrescribedLaboratoryDto.OfficeId
        });
    }

    public async Task UpdateAsync(AddPrescribedLaboratoryDto updatePrescribedLaboratoryDto)
    {
        Ensure.ArgumentNotNull(updatePrescribedLaboratoryDto, nameof(updatePrescribedLaboratoryDto));
        var laboratories = await context.PrescribedLaboratories.Where(x => x.ReceptionId == updatePrescribedLaboratoryDto.ReceptionId).ToListAsync();
        // The removals are only staged here; when new items follow, the SaveChangesAsync inside
        // AddAsync writes removals and inserts together.
        context.PrescribedLaboratories.RemoveRange(laboratories);

        if (updatePrescribedLaboratoryDto.Paraclinics?.Any() == true)
        {
            await AddAsync(updatePrescribedLaboratoryDto);
        }

        // Saves the removals when the new list was null or empty and AddAsync was skipped.
        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<PrescribeLaboratoryForResponse>> GetAsync(int receptionId)
    {
        // Read without tracking because the entities are only mapped to responses.
        var model = await context.PrescribedLaboratories.Where(x => x.ReceptionId == receptionId).AsNoTracking().ToListAsync();
        return mapper.Map<IEnumerable<PrescribeLaboratoryForResponse>>(model);
    }

    public async Task DeleteAsync(DeleteCenterObject id)
    {
        Ensure.ArgumentNotNull(id, nameof(id));
        var model = await context.PrescribedLaboratories.FindAsync(id.Id);
        if (model == null)
        {
            throw new BadRequestException("اطلاعات داروی تجویز شده یافت نشد");
        }

        context.PrescribedLaboratories.Remove(model);
        await context.SaveChangesAsync();

        // The log records the removed item's insurance in Description and looks up the patient
        // through the reception the item belonged to.
        await log.AddLogsAsync(new AddLogDto
        {
            LogType = PrilalorLogType.DeletePrescribedLaboratory,
            ReceptionId = model.ReceptionId,
            Description = $"Insurance :{model.InsuranceId}",
            PatientId = await context.Receptions.Where(x => x.Id == model.ReceptionId).Select(x => x.PatientId).FirstOrDefaultAsync(),
            ClinicId = id.ClinicId,
            OfficeId = id.OfficeId
        });
    }
}
