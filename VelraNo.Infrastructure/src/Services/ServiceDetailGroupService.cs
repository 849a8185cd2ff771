/*
 * Manages service detail groups, which form a parent-child tree and are scoped to the current
 * clinic/office pair or shared globally when both ids are null. Create and update run
 * ValidateAsync first, then map the request and apply the current center from centerService. Reads
 * and deletes use the center to choose which rows are visible.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ServiceDetailGroup;
using VelraNo.Application.DTOs.Responses.ServiceDetailGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public class ServiceDetailGroupService(
	ApplicationDbContext context,
	ICenterService centerService,
	IMapper mapper) : IServiceDetailGroupService, IScopedDependency
{
	#region Method

	public async Task<ServiceDetailGroup> CreateAsync(CreateServiceDetailGroupDto request)
	{
		ArgumentNullException.ThrowIfNull(request);
		await ValidateAsync(request);

		// Create applies the current center after mapping, so each new group is tied to the
		// caller's center.
		var centerInfo = centerService.GetCenterId();

		var data = mapper.Map<ServiceDetailGroup>(request);
		data.SetCenter(centerInfo);

		context.ServiceDetailGroups.Add(data);
		await context.SaveChangesAsync();
		return data;
	}

	public async Task UpdateAsync(UpdateServiceDetailGroupDto request)
	{
		ArgumentNullException.ThrowIfNull(request);
		await ValidateAsync(request, request.Id);
		var centerInfo = centerService.GetCenterId();

		var data = await context.ServiceDetailGroups.FilterCenter(centerInfo)
			.FirstOrDefaultAsync(x => x.Id == request.Id);
		if (data == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");

		// SetCenter runs after Map, so the current center is applied last and overrides anything
		// the mapping wrote.
		mapper.Map(request, data);
		data.SetCenter(centerInfo);
		await context.SaveChangesAsync();
	}

	public async Task<IEnumerable<GetServiceDetailGroupListResponse>> GetAsync()
	{
		var centerInfo = centerService.GetCenterId();

		// Returns the caller's exact clinic/office groups plus global ones, ordered by ParentId
		// and then Order, with Parent loaded for the projection.
		var list = await context.ServiceDetailGroups.Include(x => x.Parent)
			.Where(x => (x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId) ||
			            (x.ClinicId == null && x.OfficeId == null))
			.OrderBy(x => x.ParentId).ThenBy(x => x.Order)
			.ProjectTo<GetServiceDetailGroupListResponse>(mapper.ConfigurationProvider)
			.ToListAsync();

		return list;
	}

	public async Task<IEnumerable<GetServiceDetailGroupSelectList>> GetSelectListAsync(string? q, int? departmentId)
	{
		var centerInfo = centerService.GetCenterId();

		// The department list, if it has matches, replaces the tree listing; with no matches and
		// no search text, the method falls through to the full tree.
		if (departmentId.HasValue)
		{
			var depQuery = context.DepartmentServiceDetailGroups
				.Where(x => x.DepartmentId == departmentId &&
				            ((x.ServiceDetailGroup.ClinicId == centerInfo.ClinicId && x.ServiceDetailGroup.OfficeId == centerInfo.OfficeId) ||
				             (x.ServiceDetailGroup.ClinicId == null && x.ServiceDetailGroup.OfficeId == null)))
				.Select(x => new GetServiceDetailGroupSelectList
				{
					Id = x.ServiceDetailGroupId,
					Name = x.ServiceDetailGroup.Name,
					Order = x.ServiceDetailGroup.Order,
				});
			if (!string.IsNullOrWhiteSpace(q))
				depQuery = depQuery.Where(x => x.Name.Contains(q));
			var depRes = await depQuery.ToListAsync();

			if (depRes.Any()) return depRes;
			// An empty filtered result returns nothing rather than the tree, so searching a
			// department never shows groups outside it.
			if (!depRes.Any() && !string.IsNullOrWhiteSpace(q)) return [];
		}

		// Only root groups are fetched, with three child levels eagerly loaded; an office context
		// sees office-only groups, a clinic-only context sees clinic groups, and both see global
		// ones.
		var data = await context.ServiceDetailGroups.Where(x =>
				((centerInfo.OfficeId != null && x.OfficeId == centerInfo.OfficeId && x.ClinicId == null) ||
				 (centerInfo.OfficeId == null && x.ClinicId == centerInfo.ClinicId && x.OfficeId == null) ||
				 (x.ClinicId == null && x.OfficeId == null)) &&
				x.ParentId == null)
			.OrderBy(x => x.Order).Include(x => x.Child).ThenInclude(x => x.Child).ThenInclude(x => x.Child)
			.ToListAsync();

		var mapped = mapper.Map<List<GetServiceDetailGroupSelectList>>(data);
		if (!string.IsNullOrWhiteSpace(q))
		{
			// This search runs in memory, case-insensitively, on the mapped list's names.
			mapped = mapped.Where(x => x.Name.Contains(q, StringComparison.OrdinalIgnoreCase)).ToList();
		}

		return mapped;
	}

	public async Task DeleteAsync(int id)
	{
		var centerInfo = centerService.GetCenterId();

		var data = await context.ServiceDetailGroups
			.FilterCenter(centerInfo)
			.Include(x => x.Child)
			.Include(x => x.ServiceDetails)
			.FirstOrDefaultAsync(x => x.Id == id);
		if (data == null) throw new BadRequestException("اطلاعات درخواستی یافت نشد");

		// Deletion is refused while services use the group or while it has subgroups, so trees
		// must be removed from the leaves up.
		if (data.ServiceDetails.Any())
			throw new BadRequestException("اطلاعات این گروه در خدمات استفاده شده و قابل حذف نمی باشد");

		if (data.Child.Any()) throw new BadRequestException("جهت حذف این گروه ابتدا افدام به حذف زیر گروه ها نمایید");


		context.ServiceDetailGroups.Remove(data);
		await context.SaveChangesAsync();
	}

	/// <summary>
	/// Update passes its request here as the create type, with its id so a group cannot be its own parent.
	/// </summary>
	private async Task ValidateAsync(CreateServiceDetailGroupDto request, int? id = null)
	{
		var centerInfo = centerService.GetCenterId();

		// A null ParentId means a root group and skips all checks.
		if (request.ParentId != null)
		{
			// For example, updating group 7 with ParentId 7 is rejected here.
			if (id != null && request.ParentId == id)
				throw new BadRequestException("کد گروه صحیح نمی باشد");
			//load data
			var parent = await context.ServiceDetailGroups.Where(x =>
					(x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId) ||
					(x.ClinicId == null && x.OfficeId == null))
				.AllAsync(x => x.Id != request.ParentId);
			if (parent)
				throw new BadRequestException("کد گروه صحیح نمی باشد");
		}
	}

	#endregion
}
