/*
 * Manages custom lab work lists for the caller's center. Each lookup goes through FilterCenter
 * with the id from ICenterService, so a record from another center is treated like a missing one
 * and raises BadRequestException. Create maps the request, stamps the current center and saves.
 * Update loads the tracked entity with its ServiceDetails and maps the request onto it. Reads
 * either load one entity with ordered details or project lists straight to DTOs through
 * AutoMapper, and every write ends with its own SaveChangesAsync on the shared scoped context.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.CustomLabWorkLists;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class CustomLabWorkListService : ICustomLabWorkListService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;

    public CustomLabWorkListService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }


    public async Task<CustomLabWorkList> CreateAsync(CreateCustomLabWorkListRequestDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var entity = _mapper.Map<CustomLabWorkList>(request);
        // SetCenter runs after Map, so the current center overwrites any center the mapper may
        // have set from the request.
        entity.SetCenter(_centerService.GetCenterId());
        _context.CustomLabWorkLists.Add(entity);

        await _context.SaveChangesAsync();

        // The entity is returned after saving, so any database-generated key has already been
        // filled in for the caller.
        return entity;
    }

    public async Task UpdateAsync(UpdateCustomLabWorkListRequestDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        // ServiceDetails is loaded and tracked so the mapper works on the existing child rows and
        // SaveChangesAsync persists changes made to them.
        var entity = await _context.CustomLabWorkLists
            .Include(x => x.ServiceDetails)
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (entity is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // The request is mapped onto the tracked instance instead of a new one, so change tracking
        // turns the differences into updates.
        _mapper.Map(request, entity);

        await _context.SaveChangesAsync();
    }

    public async Task<GetCustomLabWorkListByIdResponseDto> GetByIdAsync(int id)
    {
        // AsNoTracking is used because the entity is only mapped to a response. Details are
        // ordered by Order inside the query, and each detail's ServiceDetail is loaded for the
        // mapper.
        var entity = await _context.CustomLabWorkLists
            .AsNoTracking()
            .FilterCenter(_centerService.GetCenterId())
            .Include(x => x.ServiceDetails.OrderBy(o => o.Order))
            .ThenInclude(x => x.ServiceDetail)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        return _mapper.Map<GetCustomLabWorkListByIdResponseDto>(entity);
    }

    public async Task<IEnumerable<GetCustomLabWorkListResponseDto>> GetAsync()
    {
        var centerId = _centerService.GetCenterId();
        // ProjectTo builds the SELECT from the DTO mapping, so only the mapped columns are read
        // and no entities are tracked.
        return await _context.CustomLabWorkLists.FilterCenter(centerId).ProjectTo<GetCustomLabWorkListResponseDto>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<IEnumerable<GetCustomLabWorkListSelectListResponseDto>> GetSelectListAsync()
    {
        var centerId = _centerService.GetCenterId();
        return await _context.CustomLabWorkLists.FilterCenter(centerId).ProjectTo<GetCustomLabWorkListSelectListResponseDto>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var entity = await _context.CustomLabWorkLists
            .FilterCenter(_centerService.GetCenterId())
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _context.CustomLabWorkLists.Remove(entity);
        // Any failure on save, such as a row still referenced elsewhere, becomes a
        // BadRequestException saying the item is in use and cannot be deleted. The original
        // exception is not kept.
        try
        {
            await _context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }
}
