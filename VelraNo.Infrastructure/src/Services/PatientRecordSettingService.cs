/*
 * Stores and reads per-doctor patient record settings, scoped to the current center. UpdateAsync
 * checks any requested laboratory group against the doctor, then either inserts a settings row or
 * overwrites the existing one. GetAsync reads the same center-and-doctor row back as a response
 * DTO. Both methods get the center from ICenterService on each call, so GetAsync sees what
 * UpdateAsync wrote only when both run under the same center.
 */
using VelraNo.Application.DTOs.Requests.PatientRecordSetting;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class PatientRecordSettingService : IPatientRecordSettingService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;

    public PatientRecordSettingService(ApplicationDbContext context, ICenterService centerService)
    {
        _context = context;
        _centerService = centerService;
    }

    public async Task UpdateAsync(UpdatePatientRecordSettingDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = _centerService.GetCenterId();
        if (request.LaboratoryGroupId.HasValue)
        {
            // The group is checked only when one is supplied: it must exist and belong to
            // request.DoctorId, or BadRequestException is thrown before anything is read or saved.
            var isLabValid = await _context.TextLaboratoryGroup.AnyAsync(x => x.Id == request.LaboratoryGroupId && x.DoctorId == request.DoctorId);
            if (!isLabValid)
            {
                throw new BadRequestException("کد آزمایش صحیح نمی باشد");
            }
        }
        // The row is matched by both center and doctor, using the same filter as GetAsync.
        var record = await _context.PatientRecordSettings.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == request.DoctorId);
        if (record == null)
        {
            record = new PatientRecordSetting()
            {
                LaboratoryGroupId = request.LaboratoryGroupId,
                DoctorId = request.DoctorId,
                TextLaboratoryFields = request.TextLaboratoryFields,
                VitalSignFields = request.VitalSignFields
            };
            // The center is set before Add so that the new row matches FilterCenter on later
            // reads.
            record.SetCenter(centerInfo);
            _context.PatientRecordSettings.Add(record);
            await _context.SaveChangesAsync();
            return;
        }
        // All three fields are overwritten, so a null LaboratoryGroupId in the request clears a
        // group stored earlier.
        record.TextLaboratoryFields = request.TextLaboratoryFields;
        record.VitalSignFields = request.VitalSignFields;
        record.LaboratoryGroupId = request.LaboratoryGroupId;
        await _context.SaveChangesAsync();
    }
    public async Task<GetPatientRecordSettingResponse?> GetAsync(int doctorId)
    {
        var centerInfo = _centerService.GetCenterId();
        var setting = await _context.PatientRecordSettings.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == doctorId);
        // When no setting exists, the caller gets an empty response object rather than null.
        if (setting == null)
        {
            return new GetPatientRecordSettingResponse();
        }

        return new GetPatientRecordSettingResponse()
        {
            VitalSignFields = setting.VitalSignFields,
            TextLaboratoryFields = setting.TextLaboratoryFields,
            LaboratoryGroupId = setting.LaboratoryGroupId,
        };
    }
}
