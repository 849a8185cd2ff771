/*
 * Creates, edits, lists and deletes general health info categories belonging to the current
 * center, and lists the category type enum. Every lookup goes through FilterCenter with the center
 * from ICenterService. Writes stamp that center with SetCenter before saving, and each write
 * method saves on its own.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.AppEnums;
using VelraNo.Domain.Common;

namespace VelraNo.Infrastructure.Services;

public class GeneralHealthInfoCategoryService : IGeneralHealthInfoCategoryService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly ICenterService _centerService;
    private readonly IMapper _mapper;
    public GeneralHealthInfoCategoryService(
        ApplicationDbContext context,
        ICenterService centerService,
        IMapper mapper)
    {
        _context = context;
        _centerService = centerService;
        _mapper = mapper;
    }
    public async Task<GeneralHealthInfoCategory> CreateAsync(CreateGeneralHealthInfoCategoryDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var data = _mapper.Map<GeneralHealthInfoCategory>(request);

        data.SetCenter(_centerService.GetCenterId());

        _context.GeneralHealthInfoCategories.Add(data);

        // After saving, the returned tracked entity carries any key the database generated.
        await _context.SaveChangesAsync();

        return data;
    }

    public async Task UpdateAsync(UpdateGeneralHealthInfoCategoryDto request)
    {
        ArgumentNullException.ThrowIfNull(request);

        var centerInfo = _centerService.GetCenterId();

        var category = await _context.GeneralHealthInfoCategories.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == request.Id);

        if (category is null)
        {
            // A category that exists only under another center is reported as not found too.
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        _mapper.Map(request, category);

        // The center is re-applied after mapping so the saved row keeps the current center
        // whatever the mapping wrote.
        category.SetCenter(centerInfo);

        // Update marks the whole entity modified, so every mapped column is written.
        _context.GeneralHealthInfoCategories.Update(category);
        await _context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetGeneralHealthInfoCategoryResponse?>> GetAsync()
    {
        var centerInfo = _centerService.GetCenterId();

        // The projection returns DTOs straight from the query, so nothing is tracked.
        return await _context.GeneralHealthInfoCategories.FilterCenter(centerInfo).ProjectTo<GetGeneralHealthInfoCategoryResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();

        var category = await _context.GeneralHealthInfoCategories.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.Id == id);

        if (category is null)
        {
            throw new BadRequestException("اطلاعات درخواستی یافت نشد");
        }

        // Any exception from the save, such as a database refusing the delete because other rows
        // reference the category, surfaces as the in-use BadRequestException; the original
        // exception is not kept.
        try
        {
            _context.GeneralHealthInfoCategories.Remove(category);

            await _context.SaveChangesAsync();
        }
        catch
        {
            throw new BadRequestException("اطلاعات این مورد در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }

    public IEnumerable<SelectListItemDto> GetCategoryTypes()
    {
        // Same shape as the attribute type list: integer value as Id, display name as Title.
        var result = Enum.GetValues(typeof(GeneralHealthInfoCategoryType))
                         .Cast<int>()
                         .Select(p => new SelectListItemDto()
                         {
                             Id = p,
                             Title = ((GeneralHealthInfoCategoryType)p).GetDisplayName()
                         }).ToList();

        return result;
    }
}
