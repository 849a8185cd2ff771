/*
 * Links assistant users to a doctor inside the caller's current center, lists those links, and
 * deletes them. Each method first gets the center from ICenterService and scopes its
 * DoctorAssistants query to it with FilterCenter. This keeps reads, duplicate checks and deletes
 * within that center. CreateAsync checks the doctor and every requested user before writing, and
 * it saves only the links the center does not already hold.
 */
using AutoMapper;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.DoctorAssistant;
using VelraNo.Application.DTOs.Responses.Secretary;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class DoctorAssistantService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterService centerService) : IScopedDependency, IDoctorAssistantService
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterService _centerService = centerService;

    public async Task CreateAsync(CreateDoctorAssistantRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Any unknown doctor id stops the call before user ids are checked or anything is written.
        var isExistDoctor = await _context.Doctors.AnyAsync(x => x.Id == request.DoctorId);

        if (!isExistDoctor)
        {
            throw new BadRequestException("کد پزشک صحیح نمی باشد");
        }

        // The same center values are used later to filter existing links and to stamp ClinicId and
        // OfficeId on new rows.
        var centerInfo = _centerService.GetCenterId();

        var existIds = await _context.Users.Where(x => request.AssistantIds.Contains(x.Id))
            .Select(x => x.Id).ToListAsync();

        // Requested ids that matched no user are collected. For example, a request of 3, 7, 7
        // where only 3 exists gives notExistIds [7], because Except also drops duplicates.
        var notExistIds = request.AssistantIds.Except(existIds).ToList();

        if (notExistIds.Any())
        {
            throw new BadRequestException(
                $"دستیار با کد {string.Join(',', notExistIds)} یافت نشد");
        }

        // Only links already held in this center count as existing, so the same pair in another
        // center does not block creation here.
        var currentAssistantIds = await _context.DoctorAssistants.FilterCenter(centerInfo)
            .Where(x => x.DoctorId == request.DoctorId)
            .Select(x => x.AssistantId).ToListAsync();

        // The selection is lazy and is enumerated by AddRange. An id repeated in the request is
        // not collapsed, and an empty request adds nothing.
        var listOfDoctorAssistant = request.AssistantIds.Where(x => !currentAssistantIds.Contains(x))
            .Select(assistantId => new Domain.Entities.DoctorAssistant
            {
                AssistantId = assistantId,
                DoctorId = request.DoctorId,
                ClinicId = centerInfo.ClinicId,
                OfficeId = centerInfo.OfficeId,
            });

        _context.DoctorAssistants.AddRange(listOfDoctorAssistant);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<SecretaryListResponse>> GetAsync(int doctorId)
    {
        var centerInfo = _centerService.GetCenterId();
        // Include loads the Assistant entity so the mapper can fill assistant details.
        // AsNoTracking suits this read-only result, and no match gives an empty list.
        var doctorAssistantQuery = _context.DoctorAssistants.FilterCenter(centerInfo)
            .Where(x => x.DoctorId == doctorId).Include(x => x.Assistant)
            .AsNoTracking().AsQueryable();

        var doctorAssistants = await doctorAssistantQuery.ToListAsync();

        return _mapper.Map<IEnumerable<SecretaryListResponse>>(doctorAssistants);
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        // Because the lookup is center-filtered, a link id from another center is reported as not
        // found rather than deleted.
        var doctorAssistant =
            await _context.DoctorAssistants.FilterCenter(centerInfo)
                .FirstOrDefaultAsync(x => x.Id == id);

        if (doctorAssistant == null)
        {
            throw new BadRequestException("اطلاعات دستیار پزشک یافت نشد");
        }

        _context.DoctorAssistants.Remove(doctorAssistant);
        await _context.SaveChangesAsync();
    }
}
