/*
 * Manages reception service groups, keeping every read and write inside the center returned by
 * centerService.GetCenterId() by filtering each query with FilterCenter. Create and update first
 * validate the optional department against that same center and then save through the shared
 * ApplicationDbContext. Lists come back as AutoMapper projections, and a group can be hidden or
 * restored by flipping IsDelete, or removed for good with DeleteAsync.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public class ReceptionServiceGroupService(
    ApplicationDbContext context,
    IMapper mapper,
    ICenterService centerService) : IScopedDependency, IReceptionServiceGroupService
{
    public async Task<ReceptionServiceGroup> CreateAsync(CreateReceptionServiceGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = centerService.GetCenterId();
        // Validation runs before mapping, so an unknown department stops the request before any
        // entity is added.
        await ValidateAsync(request, centerInfo);

        var receptionServiceGroup = mapper.Map<ReceptionServiceGroup>(request);
        // The center is set after mapping, so the stored center comes from the current context and
        // not from the request.
        receptionServiceGroup.SetCenter(centerInfo);
        context.ReceptionServiceGroups.Add(receptionServiceGroup);

        await context.SaveChangesAsync();
        return receptionServiceGroup;
    }

    public async Task UpdateAsync(UpdateReceptionServiceGroupDto request)
    {
        ArgumentNullException.ThrowIfNull(request);
        var centerInfo = centerService.GetCenterId();
        // The update DTO is passed to ValidateAsync's CreateReceptionServiceGroupDto parameter, so
        // it gets the same department check. This runs before the lookup, so a bad department is
        // reported even when the group id is also unknown.
        await ValidateAsync(request, centerInfo);

        var receptionServiceGroup = await context.ReceptionServiceGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == request.Id);
        if (receptionServiceGroup is null)
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        // Mapping onto the tracked entity lets SaveChangesAsync write only the changed columns.
        mapper.Map(request, receptionServiceGroup);
        await context.SaveChangesAsync();
    }

    public async Task<IEnumerable<GetReceptionServiceGroupDto>> GetAsync(int? departmentId)
    {
        var centerInfo = centerService.GetCenterId();
        // Soft-deleted groups are not excluded here, unlike GetSelectListAsync.
        var query = context.ReceptionServiceGroups.FilterCenter(centerInfo).AsQueryable();
        if (departmentId.HasValue)
            query = query.Where(x => x.DepartmentId == departmentId);

        // ProjectTo turns the mapping into the SQL select, so no full entities are loaded.
        return await query.ProjectTo<GetReceptionServiceGroupDto>(mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task<GetReceptionServiceGroupDto> GetByIdAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var receptionServiceGroup = await context.ReceptionServiceGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (receptionServiceGroup is null)
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        return mapper.Map<GetReceptionServiceGroupDto>(receptionServiceGroup);
    }

    public async Task<IEnumerable<GetReceptionServiceGroupSelectListDto>> GetSelectListAsync(int? departmentId)
    {
        var centerInfo = centerService.GetCenterId();
        // A group whose IsDelete is true is left out, so a toggled-off group disappears from
        // select lists but still appears in GetAsync and GetByIdAsync.
        var query = context.ReceptionServiceGroups.FilterCenter(centerInfo)
            .Where(x => x.IsDelete == false)
            .AsQueryable();
        if (departmentId.HasValue)
            query = query.Where(x => x.DepartmentId == departmentId);

        return await query.ProjectTo<GetReceptionServiceGroupSelectListDto>(mapper.ConfigurationProvider)
            .ToListAsync();
    }

    public async Task DeleteAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var receptionServiceGroup = await context.ReceptionServiceGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (receptionServiceGroup is null)
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        // This is a physical delete. ToggleAsync is the reversible alternative.
        context.ReceptionServiceGroups.Remove(receptionServiceGroup);
        try
        {
            await context.SaveChangesAsync();
        }
        catch (Exception)
        {
            // Any exception from the save is replaced by the same BadRequestException, so the
            // caller cannot tell the cause apart.
            throw new BadRequestException("این گروه در برنامه استفاده شده است!");
        }
    }

    public async Task ToggleAsync(int id)
    {
        var centerInfo = centerService.GetCenterId();
        var receptionServiceGroup = await context.ReceptionServiceGroups.FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (receptionServiceGroup is null)
            throw new BadRequestException("اطلاعات گروه یافت نشد");

        // Calling this twice restores the original state. For example, false becomes true and then
        // false again.
        receptionServiceGroup.IsDelete = !receptionServiceGroup.IsDelete;
        await context.SaveChangesAsync();
    }

    #region Validation

    private async Task ValidateAsync(CreateReceptionServiceGroupDto request, BaseCenterDto centerInfo)
    {
        // A null DepartmentId skips the check. A department that exists but belongs to another
        // center fails, because the lookup is filtered by center.
        if (request.DepartmentId is not null)
        {
            var departmentExists = await context.Departments.FilterCenter(centerInfo).AnyAsync(x => x.Id == request.DepartmentId);
            if (!departmentExists)
                throw new BadRequestException("اطلاعات بخش یافت نشد");
        }
    }

    #endregion
}
