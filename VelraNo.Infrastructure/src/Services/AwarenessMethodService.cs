/*
 * Manages the center's awareness methods: create, edit, read, hard delete and a reversible
 * IsDelete flag. Lookups by id, listings, deletes and toggles go through FilterCenter with the
 * current center id, so a record from another center behaves as not found. New records are stamped
 * with that id before saving.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.AwarenessMethods;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

public class AwarenessMethodService : IAwarenessMethodService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public AwarenessMethodService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }
    

    public async Task<AwarenessMethod> CreateAsync(CreateAwarenessMethodDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        var awarenessMethod = _mapper.Map<AwarenessMethod>(request);
        // SetCenter runs after mapping, so the mapping cannot overwrite the center it sets.
        awarenessMethod.SetCenter(_centerService.GetCenterId());
        _context.AwarenessMethods.Add(awarenessMethod);
        await _context.SaveChangesAsync();
        return awarenessMethod;
    }

    public async Task UpdateAsync(UpdateAwarenessMethodDto request)
    {
        ArgumentNullException.ThrowIfNull(request, nameof(request));
        var center = _centerService.GetCenterId();
        var awarenessMethod = await _context.AwarenessMethods.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (awarenessMethod == null)
            throw new BadRequestException("اطلاعات نحوه آشنایی یافت نشد");
       // Mapping onto the entity loaded and tracked above records its changed properties, so
       // SaveChangesAsync writes them without an explicit Update call.
       _mapper.Map(request, awarenessMethod);
        await _context.SaveChangesAsync();
    }

    public async Task<GetAwarenessMethodResponse> GetByIdAsync(int id)
    {
        var center = _centerService.GetCenterId();
        var awarenessMethod = await _context.AwarenessMethods.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (awarenessMethod == null)
            throw new BadRequestException("اطلاعات نحوه آشنایی یافت نشد");
        return _mapper.Map<GetAwarenessMethodResponse>(awarenessMethod);
    }

    public async Task<PagedList<GetAwarenessMethodResponse>> GetAsync(GetAwarenessRequestParams request)
    {
        var center = _centerService.GetCenterId();
        // Unlike GetSelectListAsync, this paged list also includes rows whose IsDelete is set,
        // ordered by Id descending.
        return await _context.AwarenessMethods.FilterCenter(center)
            .OrderByDescending(x => x.Id)
            .AsQueryable()
            .ToPagedList<AwarenessMethod, GetAwarenessMethodResponse>(_mapper.ConfigurationProvider, request.PageNumber, request.PageSize);
    }

    public async Task<IEnumerable<GetAwarenessMethodSelectListResponse>> GetSelectListAsync()
    {
        var center = _centerService.GetCenterId();
        // Only rows with IsDelete false are offered for selection.
        return await _context.AwarenessMethods.FilterCenter(center).Where(x=>!x.IsDelete)
            .ProjectTo<GetAwarenessMethodSelectListResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var center = _centerService.GetCenterId();
        var awarenessMethod = await _context.AwarenessMethods.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (awarenessMethod == null)
            throw new BadRequestException("اطلاعات نحوه آشنایی یافت نشد");
        // This removes the row itself. Any exception from the save is replaced by a
        // BadRequestException saying the item is in use, and the original exception is dropped.
        _context.AwarenessMethods.Remove(awarenessMethod);
        try
        {
            await _context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده و قابل حذف نمی باشد");
        }
    }

    public async Task ToggleAsync(int id)
    {
        var center = _centerService.GetCenterId();
        var awarenessMethod = await _context.AwarenessMethods.FilterCenter(center)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (awarenessMethod == null)
            throw new BadRequestException("اطلاعات نحوه آشنایی یافت نشد");
        // Flipping the flag leaves the row in the table, and calling this twice restores the
        // original state.
        awarenessMethod.IsDelete = !awarenessMethod.IsDelete;
        await _context.SaveChangesAsync();
    }
    public async Task<bool> AwarenessMethodIsExist(int awarenessMethodId)
    {
        // Matches on id alone, without the center filter, and reads with AsNoTracking because
        // nothing is loaded for change.
        return await _context.AwarenessMethods.AsNoTracking().AnyAsync(x => x.Id == awarenessMethodId);
    }
}
