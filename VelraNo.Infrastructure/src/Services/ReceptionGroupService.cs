/*
 * Manages reception groups for the current center. Read, update, delete and toggle each get the
 * center id from the center service and narrow ReceptionGroups with FilterCenter before matching
 * by id, so a row from another center is treated as not found. Create stamps the center onto the
 * mapped entity instead. AutoMapper maps single entities, and ProjectTo shapes the list queries in
 * the database.
 */
using VelraNo.Application.Contracts.Services.Common;
using AutoMapper.QueryableExtensions;
using VelraNo.Application.DTOs.Requests.ReceptionGroup;

namespace VelraNo.Infrastructure.Services;

public  class ReceptionGroupService : IReceptionGroupService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;

    public ReceptionGroupService(ApplicationDbContext context,ICenterService centerService,IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }

    public async Task<ReceptionGroup> CreateAsync(CreateReceptionGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var entity = _mapper.Map<ReceptionGroup>(request);
        // The center is set after mapping, so it overrides any center the mapping may have set
        // from the request.
        entity.SetCenter(_centerService.GetCenterId());
        _context.ReceptionGroups.Add(entity);
        await _context.SaveChangesAsync();
        return entity;
    }

    public async Task UpdateAsync(UpdateReceptionGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = _centerService.GetCenterId();
        var entity = await _context.ReceptionGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (entity is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        // Copies request fields onto the tracked entity, so SaveChangesAsync writes them without
        // an explicit Update call.
        _mapper.Map(request,entity);
        await _context.SaveChangesAsync();
    }

    public async Task<GetReceptionGroupDto> GetByIdAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var entity = await _context.ReceptionGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        return _mapper.Map<GetReceptionGroupDto>(entity);
    }

    public async Task<IEnumerable<GetReceptionGroupDto>> GetAsync()
    {
        var centerInfo=_centerService.GetCenterId();

        // Returns every group of the center, including those with IsDelete set; only the select
        // list filters them out.
        return await _context.ReceptionGroups
            .FilterCenter(centerInfo)
            .ProjectTo<GetReceptionGroupDto>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<IEnumerable<GetReceptionGroupSelectListDto>> GetSelectListAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        // Skips groups whose IsDelete flag is set, so a group toggled off still appears in
        // GetAsync but is not offered for selection.
        return await _context.ReceptionGroups.FilterCenter(centerInfo).Where(x => !x.IsDelete)
            .ProjectTo<GetReceptionGroupSelectListDto>(_mapper.ConfigurationProvider).ToListAsync();

    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var entity = await _context.ReceptionGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        // A hard delete of the row, unlike ToggleAsync, which only flips IsDelete.
        _context.ReceptionGroups.Remove(entity);
        try
        {
            await _context.SaveChangesAsync();
        }
        catch
        {
            // Any save failure is rethrown as a BadRequestException, and the original exception is
            // discarded.
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }

    public async Task ToggleAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var entity = await _context.ReceptionGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        // Flips IsDelete in place, so calling it twice restores the group; the row itself is never
        // removed.
        entity.IsDelete = !entity.IsDelete;
        await _context.SaveChangesAsync();
    }
}
