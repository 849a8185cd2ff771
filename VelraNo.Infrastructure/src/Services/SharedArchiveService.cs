/*
 * Manages records that share a patient's archive, keyed by PatientDoctorId, with receiving
 * doctors. Each record is scoped to a clinic or, when ClinicId is null, to an office. Sharing
 * checks each receiver for an existing record in the same scope, maps the request into one entity
 * per receiver and saves them all with a single SaveChangesAsync. Reading filters by patient and
 * scope without tracking. Removal only finds a record whose clinic and office both match the
 * current center from ICenterService.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.SharedArchive;
using VelraNo.Application.DTOs.Responses.SharedArchive;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public class SharedArchiveService(ApplicationDbContext context, IMapper mapper, ICenterService centerService) : ISharedArchiveService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterService _centerService = centerService;

    public async Task SharePatientArchiveAsync(SharePatientArchiveDto patientArchiveDto)
    {
        Ensure.ArgumentNotNull(patientArchiveDto, nameof(patientArchiveDto));

        // A null or empty receiver list is rejected before any query runs.
        if (patientArchiveDto.ReceiverDoctorIds == null || !patientArchiveDto.ReceiverDoctorIds.Any())
            throw new BadRequestException("ارسال کد پزشکان دریافت کننده الزامی می باشد");

        foreach (var receiverDoctorId in patientArchiveDto.ReceiverDoctorIds)
        {
            // A non-null ClinicId selects clinic scope; otherwise OfficeId is compared, even when
            // it is null too.
            if (patientArchiveDto.ClinicId != null)
            {
                var existSharedPatientArchive = await _context.SharedPatientArchives
                  .AnyAsync(x => x.PatientDoctorId == patientArchiveDto.PatientDoctorId &&
                  x.ReceiverDoctorId == receiverDoctorId &&
                  x.ClinicId == patientArchiveDto.ClinicId);

                // Throwing here means SaveChangesAsync is never reached, so receivers added
                // earlier in the loop stay only in the context and are not written.
                if (existSharedPatientArchive)
                    throw new BadRequestException($"ایت پرونده قبلا برای  پزشک  با کد {receiverDoctorId} به اشتراک گذاشته شده است");
            }
            else
            {
                var existSharedPatientArchive = await _context.SharedPatientArchives
                 .AnyAsync(x => x.PatientDoctorId == patientArchiveDto.PatientDoctorId &&
                 x.ReceiverDoctorId == receiverDoctorId &&
                 x.OfficeId == patientArchiveDto.OfficeId);

                if (existSharedPatientArchive)
                    throw new BadRequestException($"ایت پرونده قبلا برای  پزشک  با کد {receiverDoctorId} به اشتراک گذاشته شده است");
            }

            // A fresh entity is mapped for each receiver so that each row gets its own
            // ReceiverDoctorId on top of the shared request fields.
            var model = _mapper.Map<SharedPatientArchive>(patientArchiveDto);
            model.ReceiverDoctorId = receiverDoctorId;

            await _context.SharedPatientArchives.AddAsync(model);
        }

        // One save covers every receiver, so either all rows are written or, after an earlier
        // throw, none are.
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetSharedPatientArchiveResponse>> GetSharedArchiveAsync(GetSharedArchiveParams getSharedArchiveParams)
    {
        Ensure.ArgumentNotNull(getSharedArchiveParams, nameof(getSharedArchiveParams));

        var query = _context.SharedPatientArchives.Where(x => x.PatientDoctorId == getSharedArchiveParams.PatientDoctorId);

        // The same scope rule as in sharing applies: ClinicId takes precedence when present,
        // otherwise OfficeId is matched.
        if (getSharedArchiveParams.ClinicId != null)
        {

            // AsNoTracking is used because the entities are only mapped to responses and never
            // changed.
            var sharedPatientArchive = await query.
                Where(x => x.ClinicId == getSharedArchiveParams.ClinicId)
                .AsNoTracking().ToListAsync();

            return _mapper.Map<IEnumerable<GetSharedPatientArchiveResponse>>(sharedPatientArchive);
        }
        else
        {

            var sharedPatientArchive = await query.
                Where(x => x.OfficeId == getSharedArchiveParams.OfficeId)
                .AsNoTracking().ToListAsync();

            return _mapper.Map<IEnumerable<GetSharedPatientArchiveResponse>>(sharedPatientArchive);
        }
    }

    public async Task RemoveSharedArchiveAsync(int id)
    {
        // Both ClinicId and OfficeId of the current center must equal the record's, so a record
        // from another center is treated as not found.
        var centerInfo = _centerService.GetCenterId();
        var sharedPatientArchive = await _context.SharedPatientArchives
            .FirstOrDefaultAsync(x => x.Id == id && x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId);

        // A missing id and an id outside the current center raise the same BadRequestException.
        if (sharedPatientArchive == null) throw new BadRequestException("اطلاعات اشتراک گذاری یافت نشد");

        _context.SharedPatientArchives.Remove(sharedPatientArchive);

        await _context.SaveChangesAsync();
    }
}
