/*
 * Stores, edits, lists and deletes a patient's vital-sign records through the EF Core context,
 * mapping request DTOs to entities and entities to response DTOs with AutoMapper. Each write saves
 * its change first and then records an entry through the injected log service, so the data is
 * already committed if logging fails. Reads are untracked and load the recording doctor and that
 * doctor's user for the response mapping.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AlbenorLog;
using VelraNo.Application.DTOs.Requests.VitalSign;
using VelraNo.Application.DTOs.Responses.VitalSign;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;

public class VitalSignService : IVitalSignService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly IAlbenorLogService _log;

    public VitalSignService(ApplicationDbContext context, IMapper mapper
        , IAlbenorLogService log
    )
    {
        _context = context;
        _mapper = mapper;
        _log = log;
    }

    public async Task<VitalSign> AddAsync(AddVitalSignDto addVitalSignDto)
    {
        Ensure.ArgumentNotNull(addVitalSignDto, nameof(addVitalSignDto));
        // A missing date becomes the server's local current time; it is set on the caller's DTO
        // itself before mapping, so the entity receives it.
        addVitalSignDto.VitalSignDate ??= DateTime.Now;
        var vitalSign = _mapper.Map<VitalSign>(addVitalSignDto);
        _context.VitalSigns.Add(vitalSign);
        await _context.SaveChangesAsync();
        await _log.AddLogsAsync(new()
        {
            LogType = PrilalorLogType.AddTextVitalSign,
            PatientId = addVitalSignDto.PatientId,
            DoctorId = addVitalSignDto.DoctorId,
            ClinicId = addVitalSignDto.ClinicId,
            OfficeId = addVitalSignDto.OfficeId
        });
        return vitalSign;
    }

    public async Task UpdateAsync(UpdateVitalSignDto updateVitalSignDto)
    {
        Ensure.ArgumentNotNull(updateVitalSignDto, nameof(updateVitalSignDto));
        var vitalSign = await _context.VitalSigns.FindAsync(updateVitalSignDto.Id);
        if (vitalSign is null)
        {
            throw new BadRequestException("اطلاعات علائم حیاتی یافت نشد");
        }

        // Falling back to the stored date means the mapping below copies the existing value back
        // instead of a null.
        updateVitalSignDto.VitalSignDate ??= vitalSign.VitalSignDate;
        // Copies the DTO onto the tracked entity, so the following SaveChangesAsync writes the
        // changed columns.
        _mapper.Map(updateVitalSignDto, vitalSign);
        await _context.SaveChangesAsync();
        await _log.AddLogsAsync(new()
        {
            LogType = PrilalorLogType.EditVitalSign,
            PatientId = updateVitalSignDto.PatientId,
            DoctorId = updateVitalSignDto.DrId,
            ClinicId = updateVitalSignDto.ClinicId,
            OfficeId = updateVitalSignDto.OfficeId
        });
    }

    public async Task<IEnumerable<VitalSignForResponse>> GetAsync(int patientId, int? doctorId = default)
    {
        // Newest records come first; the doctor filter is added only when doctorId has a value,
        // otherwise all of the patient's records are returned.
        var query = _context.VitalSigns.AsNoTracking().Include(x => x.Doctor).ThenInclude(x => x.User)
            .OrderByDescending(x => x.VitalSignDate).Where(x => x.PatientId == patientId);
        if (doctorId.HasValue)
        {
            query = query.Where(x => x.DoctorId == doctorId);
        }

        var list = await query.ToListAsync();

        return _mapper.Map<IEnumerable<VitalSignForResponse>>(list);
    }

    public async Task<VitalSignForResponse> GetByIdAsync(int id)
    {
        var data = await _context.VitalSigns.AsNoTracking().Include(x => x.Doctor)
            .ThenInclude(x => x.User).FirstOrDefaultAsync(x => x.Id == id);
        // When no record has this id, data is null and that null is passed to the mapper.
        return _mapper.Map<VitalSignForResponse>(data);
    }

    public async Task RemoveAsync(int id)
    {
        var vitalSign = await _context.VitalSigns.FindAsync(id);
        if (vitalSign is null)
        {
            throw new BadRequestException("اطلاعات علائم حیاتی یافت نشد");
        }

        _context.VitalSigns.Remove(vitalSign);
        await _context.SaveChangesAsync();
        // The log carries only the patient id, read from the removed entity object still held in
        // memory.
        await _log.AddLogsAsync(new()
        {
            LogType = PrilalorLogType.DeleteVitalSign,
            PatientId = vitalSign.PatientId
        });
    }
}
