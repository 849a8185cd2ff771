/*
 * Provides create, update, read, toggle and delete operations for material unit types, which form
 * a parent/child hierarchy. Every method first reads the current center id from ICenterService.
 * Reads and writes go through FilterCenter with that id, and new rows are stamped with it.
 * ValidateAsync checks the optional parent before create and update. Each write ends with a single
 * SaveChangesAsync on the scoped ApplicationDbContext, and any missing row raises
 * BadRequestException.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class MaterialUnitService : IScopedDependency, IMaterialUnitService
{
	private readonly ApplicationDbContext _context;

	private readonly IMapper _mapper;

	private readonly ICenterService _centerService;

	public MaterialUnitService(ApplicationDbContext context, IMapper mapper, ICenterService centerService)
	{
		_context = context;
		_mapper = mapper;
		_centerService = centerService;
	}

	public async Task<MaterialUnitType> CreateAsync(CreateMaterialUnitTypeRequest request)
	{
		ArgumentNullException.ThrowIfNull(request, "request");
		// Validation runs before mapping, so a bad ParentId throws before anything is added to the
		// context.
		await ValidateAsync(request);
		MaterialUnitType materialUnitType = _mapper.Map<MaterialUnitType>(request);
		// The center comes from ICenterService, not from the request, and is set on the entity
		// before it is added.
		var baseCenter =  _centerService.GetCenterId();
		materialUnitType.SetCenter(baseCenter);
		_context.MaterialUnitType.Add(materialUnitType);
		await _context.SaveChangesAsync();
		return materialUnitType;
	}

	public async Task UpdateAsync(UpdateMaterialUnitTypeRequest request)
	{
		ArgumentNullException.ThrowIfNull(request, "request");
		await ValidateAsync(request);
		var baseCenter =  _centerService.GetCenterId();
		// The entity is loaded tracked, so mapping onto it below marks changed properties for
		// SaveChangesAsync. A null result throws before any mapping happens.
		MaterialUnitType materialUnitType = await _context.MaterialUnitType.FilterCenter(baseCenter).FirstOrDefaultAsync((MaterialUnitType x) => x.Id == request.Id);
		if (materialUnitType == null)
		{
			throw new BadRequestException("اطلاعات واحد کالا یافت نشد");
		}
		_mapper.Map(request, materialUnitType);
		await _context.SaveChangesAsync();
	}

	public async Task<IEnumerable<GetMaterialUnitTypeResponse>> GetAsync()
	{
		var baseCenter =  _centerService.GetCenterId();
		// Only root rows (ParentId null) are returned, with their Children included. Rows flagged
		// IsDelete are kept here, unlike in GetSelectListAsync.
		return await (from x in _context.MaterialUnitType.FilterCenter(baseCenter)
			where x.ParentId == null
			select x).Include((MaterialUnitType x) => x.Children).ProjectTo<GetMaterialUnitTypeResponse>(_mapper.ConfigurationProvider).ToListAsync();
	}

	public async Task<GetMaterialUnitTypeResponse> GetByIdAsync(int id)
	{
		var baseCenter =  _centerService.GetCenterId();
		MaterialUnitType entity = await _context.MaterialUnitType.FilterCenter(baseCenter).FirstOrDefaultAsync((MaterialUnitType x) => x.Id == id);
		if (entity == null)
		{
			throw new BadRequestException("اطلاعات واحد کالا یافت نشد");
		}
		return _mapper.Map<GetMaterialUnitTypeResponse>(entity);
	}

	public async Task<IEnumerable<GetMaterialUnitTypeSelectListResponse>> GetSelectListAsync()
	{
		var baseCenter =  _centerService.GetCenterId();
		// Matches GetAsync but also drops rows flagged IsDelete at the root level.
		return await _context.MaterialUnitType.FilterCenter(baseCenter).Where((MaterialUnitType x) => x.ParentId == null && !x.IsDelete).Include((MaterialUnitType x) => x.Children).ProjectTo<GetMaterialUnitTypeSelectListResponse>(_mapper.ConfigurationProvider).ToListAsync();
	}

	public async Task ToggleAsync(int id)
	{
		var baseCenter =  _centerService.GetCenterId();
		MaterialUnitType entity = await _context.MaterialUnitType.FilterCenter(baseCenter).FirstOrDefaultAsync((MaterialUnitType x) => x.Id == id);
		if (entity == null)
		{
			throw new BadRequestException("اطلاعات واحد کالا یافت نشد");
		}
		// Flips the soft-delete flag instead of removing the row, so calling this twice restores
		// the original state.
		entity.IsDelete = !entity.IsDelete;
		await _context.SaveChangesAsync();
	}

	public async Task DeleteAsync(int id)
	{
		var baseCenter =  _centerService.GetCenterId();
		// Materials and Children are included so the Any() checks below run on loaded collections.
		MaterialUnitType materialUnitType = await _context.MaterialUnitType.FilterCenter(baseCenter).Include((MaterialUnitType x) => x.Materials).Include((MaterialUnitType x) => x.Children).FirstOrDefaultAsync((MaterialUnitType x) => x.Id == id);
		if (materialUnitType == null)
		{
			throw new BadRequestException("اطلاعات واحد کالا یافت نشد");
		}
		// The entity is marked for removal before the checks. Because either check throws before
		// SaveChangesAsync, nothing is deleted in this call when the unit still has children or
		// linked materials.
		_context.MaterialUnitType.Remove(materialUnitType);
		if (materialUnitType.Children.Any())
		{
			throw new BadRequestException("ابتدا اقدام به حذف مواردی کنید که این واحد کالا به عنوان گروه اصلی در آن استفاده شده است");
		}
		if (materialUnitType.Materials.Any())
		{
			throw new BadRequestException("اطلاعات این واحد کالا در کدینگ خدمات استفاده شده و قابل حذف نمی باشد");
		}
		await _context.SaveChangesAsync();
	}

	private async Task ValidateAsync(CreateMaterialUnitTypeRequest request)
	{
		var baseCenter =  _centerService.GetCenterId();
		// A parent is required only when ParentId has a value, and it must be found through
		// FilterCenter with the current center. For example, ParentId 5 with no row 5 for this
		// center throws, and a null ParentId skips the query.
		if (request.ParentId.HasValue && !(await _context.MaterialUnitType.FilterCenter(baseCenter).AnyAsync((MaterialUnitType x) => x.Id == request.ParentId.Value)))
		{
			throw new BadRequestException("کد سرگروه صحیح نمی باشد");
		}
	}
}
