/*
 * Manages health-info groups scoped to the current center. Each operation first reads the center
 * id from ICenterService and narrows every query with FilterCenter, so a caller never sees or
 * edits another center's groups. Create and update both run ValidateAsync, which checks the
 * optional parent group and the category against rows of that same center before anything is
 * written. Groups form a tree through ParentId. Reads return only root groups of a category, and
 * deletion is refused while a group still has attributes or child groups. Failures surface as
 * BadRequestException.
 */
using System.Data;
using AutoMapper;
using AutoMapper.Execution;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup;
using VelraNo.Application.DTOs.Responses.GeneralHealthInfoGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class GeneralHealthInfoGroupService : IGeneralHealthInfoGroupService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;
    private readonly ICenterService _centerService;
    
    public GeneralHealthInfoGroupService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
    {
        _context = context;
        _mapper = mapper;
        _centerService = centerService;
    }

    /// <summary>
    /// Validation runs before mapping, so an invalid parent or category throws before anything is
    /// added to the context. The center id is stamped by SetCenter rather than taken from the
    /// request, and the saved entity is returned with its generated key.
    /// </summary>
    public async Task<GeneralHealthInfoGroup> AddAsync(CreateGeneralHealthInfoGroupDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await ValidateAsync(request);
        var centerId = _centerService.GetCenterId();
        var data = _mapper.Map<GeneralHealthInfoGroup>(request);
        data.SetCenter(centerId);
        _context.GeneralHealthInfoGroups.Add(data);
        await _context.SaveChangesAsync();
        return data;
    }

    public async Task UpdateAsync(UpdateGeneralHealthInfoGroupDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        await ValidateAsync(request);
        // Only a group naming itself as its own parent is rejected here; ValidateAsync has already
        // confirmed that the parent id exists in this center.
        if (request.ParentId == request.Id)
        {
            throw new BadRequestException("کد سرگروه صحیح نمی باشد");
        }
        var centerInfo = _centerService.GetCenterId();
        // The lookup is center-filtered, so an id from another center behaves like a missing one
        // and throws.
        var entity =
            await _context.GeneralHealthInfoGroups.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (entity == null)
        {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        // AutoMapper copies the request onto the tracked entity, so SaveChangesAsync persists the
        // changes without an explicit Update call.
        _mapper.Map(request, entity);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetGeneralHealthInfoGroupDto>> GetAsync(int categoryId)
    {
        var centerInfo = _centerService.GetCenterId();
        // Returns only root groups (ParentId null) of the given category, and ProjectTo builds the
        // DTO shape inside the query.
        return await _context.GeneralHealthInfoGroups.FilterCenter(centerInfo).AsTracking()
            .Where(x => x.ParentId == null && categoryId == x.CategoryId)
            .ProjectTo<GetGeneralHealthInfoGroupDto>(_mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        // Attributes and Children are loaded only to test for dependants. Attributes are checked
        // first, so a group that has both gets the attribute message.
        var entity = await _context.GeneralHealthInfoGroups.Include(x => x.Attributes)
            .Include(x => x.Children)
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (entity == null)
        {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        if (entity.Attributes.Any())
        {
            throw new BadRequestException("اطلاعات این گروه در برنامه استفاده شده و قابل حذف نمی باشد");
        }
        
        if (entity.Children.Any())
        {
            throw new BadRequestException("جهت حذف این گروه ابتدا زیر گروه های آن را حذف کنید");
        }
        _context.GeneralHealthInfoGroups.Remove(entity);
        await _context.SaveChangesAsync();
    }

    private async Task ValidateAsync(CreateGeneralHealthInfoGroupDto request)
    {
        var centerInfo = _centerService.GetCenterId();
        if (request.ParentId.HasValue)
        {
            // AllAsync is true when no group of this center has the given id, so true means the
            // parent is missing and the request is rejected. With no groups at all it is also
            // true.
            var isValidParent = await _context.GeneralHealthInfoGroups.FilterCenter(centerInfo).AllAsync(x => x.Id != request.ParentId);
            if (isValidParent)
            {
                throw new BadRequestException("کد سرگروه صحیح نمی باشد");
            }
        }
        // The same pattern applies to the category: it must exist among this center's categories,
        // and it is checked even when ParentId is null.
        var isValidCategory = await _context.GeneralHealthInfoCategories.FilterCenter(centerInfo).AllAsync(x => x.Id != request.CategoryId);
        if (isValidCategory)
        {
            throw new BadRequestException("کد نوع شرح حال صحیح نمی باشد");
        }
    }
}
