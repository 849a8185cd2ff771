/*
 * Manages patient groups of the current center, whose id is read from ICenterService on each call.
 * Create stamps that id on the new group, while update, delete and both reads filter by it with
 * FilterCenter, so a group of another center is treated as missing. Reads project straight to
 * response DTOs with ProjectTo. Writes go through tracked entities and SaveChangesAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PatientGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class PatientGroupService : IPatientGroupService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public PatientGroupService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    public async Task<PatientGroup> CreateAsync(CreatePatientGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        var mappedGroup = _mapper.Map<PatientGroup>(request);

        // The center id from ICenterService is passed to SetCenter after mapping, so it is applied
        // last.
        mappedGroup.SetCenter(_centerService.GetCenterId());

        _context.PatientGroups.Add(mappedGroup);
        await _context.SaveChangesAsync();
        // The same instance that was saved is returned, so values assigned during the save are
        // visible to the caller.
        return mappedGroup;
    }

    public async Task UpdateAsync(UpdatePatientGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        var centerId = _centerService.GetCenterId();

        // Filtering by center before matching the id makes a group of another center look not
        // found, which gives BadRequestException.
        var findGroup = await _context.PatientGroups.FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (findGroup == null)
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        // Apply updates to the tracked entity
        _mapper.Map(request, findGroup);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Unlike GetSelectListAsync, this list keeps rows whose IsDelete flag is set and has no
    /// explicit order.
    /// </summary>
    public async Task<IEnumerable<GetPatientGroupResponse>> GetAsync()
    {
        var centerId = _centerService.GetCenterId();

        var groups = await _context.PatientGroups
            .FilterCenter(centerId)
            .ProjectTo<GetPatientGroupResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();

        return groups;
    }

    public async Task<IEnumerable<GetPatientGroupSelectListResponse>> GetSelectListAsync()
    {
        var centerId = _centerService.GetCenterId();

        // ProjectTo turns the mapping into the SQL select, so only the response's columns are read
        // and no entities are tracked. Soft-deleted rows are left out, and ordering by Id keeps
        // the list stable between calls.
        var groups = await _context.PatientGroups
            .FilterCenter(centerId)
            .Where(x => !x.IsDelete)
            .OrderBy(x => x.Id)
            .ProjectTo<GetPatientGroupSelectListResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();

        return groups;
    }

    public async Task DeleteAsync(int id)
    {
        var centerId = _centerService.GetCenterId();
        // This is the same center-scoped lookup as UpdateAsync, so only groups of the current
        // center can be removed.
        var findGroup = await _context.PatientGroups.FilterCenter(centerId).FirstOrDefaultAsync(x => x.Id == id);
        if (findGroup == null)
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        _context.PatientGroups.Remove(findGroup);
        await _context.SaveChangesAsync();
    }
}
