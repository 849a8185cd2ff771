using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.LabKit;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The lab kits of the current center, in the form of the custom lab work lists: a kit of another
/// center reads as not found. A kit turned off by ToggleAsync stays in the list but leaves the
/// select list.
/// </summary>
public class LabKitService(ApplicationDbContext context, IMapper mapper, ICenterService centerService) : ILabKitService, IScopedDependency
{
    private readonly ApplicationDbContext _context = context;
    private readonly IMapper _mapper = mapper;
    private readonly ICenterService _centerService = centerService;

    public async Task<LabKit> CreateAsync(CreateLabKitRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var entity = _mapper.Map<LabKit>(request);
        entity.SetCenter(_centerService.GetCenterId());
        _context.LabKits.Add(entity);
        await _context.SaveChangesAsync();
        return entity;
    }

    public async Task UpdateAsync(UpdateLabKitRequest request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var entity = await FindAsync(request.Id);
        _mapper.Map(request, entity);
        await _context.SaveChangesAsync();
    }

    public async Task<GetLabKitByIdResponse> GetByIdAsync(int id) => _mapper.Map<GetLabKitByIdResponse>(await FindAsync(id));

    public async Task<PagedList<GetLabKitResponse>> GetAsync(GetLabKitRequest request) =>
        await CenterKits().OrderBy(x => x.Id).ToPagedList<LabKit, GetLabKitResponse>(_mapper, request.PageNumber, request.PageSize);

    public async Task<IEnumerable<GetLabKitSelectList>> GetSelectListAsync() =>
        await CenterKits().Where(x => !x.IsDelete).ProjectTo<GetLabKitSelectList>(_mapper.ConfigurationProvider).ToListAsync();

    public async Task DeleteAsync(int id)
    {
        _context.LabKits.Remove(await FindAsync(id));
        // A kit that service details or normal values still use cannot be deleted.
        try
        {
            await _context.SaveChangesAsync();
        }
        catch (DbUpdateException)
        {
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }

    /// <summary>
    /// Turns a kit off or back on by flipping its IsDelete flag.
    /// </summary>
    public async Task ToggleAsync(int id)
    {
        var entity = await FindAsync(id);
        entity.IsDelete = !entity.IsDelete;
        await _context.SaveChangesAsync();
    }

    private IQueryable<LabKit> CenterKits() => _context.LabKits.FilterCenter(_centerService.GetCenterId());

    private async Task<LabKit> FindAsync(int id) =>
        await CenterKits().FirstOrDefaultAsync(x => x.Id == id) ?? throw new BadRequestException("اطلاعات درخواستی یافت نشد");
}
