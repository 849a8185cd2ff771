/*
 * Manages role groups in the EF Core context, with AutoMapper turning requests into entities and
 * entities into response shapes. Groups carry a soft-delete flag that ToggleAsync flips and only
 * GetSelectListAsync filters on, while DeleteAsync removes the row for good. GetByIdAsync rebuilds
 * the group's roles as a tree of parent and child roles that holds only roles linked to the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTCommon.Web.Core;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.RoleGroups;
using VelraNo.Application.DTOs.Responses.Roles;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;

namespace VelraNo.Infrastructure.Services;

public class RoleGroupService : IRoleGroupService, IScopedDependency {
    private readonly Persistence.DataContext.ApplicationDbContext _context;
    private readonly IMapper _mapper;

    public RoleGroupService(Persistence.DataContext.ApplicationDbContext context, IMapper mapper) {
        _context = context;
        _mapper = mapper;
    }

    public async Task<RoleGroup> CreateAsync(CreateRoleGroupRequest request) {
        ArgumentNullException.ThrowIfNull(request);

        var roleGroup = _mapper.Map<RoleGroup>(request);

        _context.RoleGroups.Add(roleGroup);
        await _context.SaveChangesAsync();

        return roleGroup;
    }

    public async Task UpdateAsync(UpdateRoleGroupRequest request) {
        ArgumentNullException.ThrowIfNull(request);

        // Role links are loaded with the group, so the tracked entity holds its current roles when
        // the request is mapped onto it and saved.
        var roleGroup = await _context.RoleGroups.Include(x => x.Roles).FirstOrDefaultAsync(x => x.Id == request.Id);
        if (roleGroup == null) {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        _mapper.Map(request, roleGroup);

        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Soft-deleted groups are included here, unlike in GetSelectListAsync.
    /// </summary>
    public async Task<IEnumerable<GetRoleGroupsResponse>> GetAsync()
        => await _context
            .RoleGroups
            .ProjectTo<GetRoleGroupsResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();

    public async Task<GetRoleGroupByIdResponse> GetByIdAsync(int id) {
        var roleGroup = await _context.RoleGroups
            .Include(x => x.Roles)
            .FirstOrDefaultAsync(x => x.Id == id);
        if (roleGroup == null) {
            throw new BadRequestException("اطلاعات گروه یافت نشد");
        }

        var roleIds = roleGroup.Roles.Select(x => x.RoleId).ToList();
        // The query starts at root roles (those with no parent) that are in the group and pulls in
        // children four levels down, each level filtered to the group's role ids, so at most five
        // levels come back. For example, with ids {1, 5, 9}, where 5 is under 1 and 9 is under 5,
        // root 1 is returned with 5 and then 9 beneath it, and any other child of 1 is left out. A
        // linked role whose root is not linked is not reached.
        var roles = await _context.Roles.AsNoTracking().Where(x => x.ParentId == null && roleIds.Contains(x.Id))
            .Include(x => x.Children.Where(r => roleIds.Contains(r.Id)))
            .ThenInclude(x => x.Children.Where(r => roleIds.Contains(r.Id)))
            .ThenInclude(x => x.Children.Where(r => roleIds.Contains(r.Id)))
            .ThenInclude(x => x.Children.Where(r => roleIds.Contains(r.Id))).ToListAsync();

        return new GetRoleGroupByIdResponse {
            Id = roleGroup.Id,
            Name = roleGroup.Name,
            Roles = _mapper.Map<List<RoleResponse>>(roles)
        };
    }

    public async Task<IEnumerable<GetRoleGroupSelectListResponse>> GetSelectListAsync()
        => await _context
            .RoleGroups
            .Where(x => x.IsDelete == false)
            .ProjectTo<GetRoleGroupSelectListResponse>(_mapper.ConfigurationProvider)
            .ToListAsync();

    public async Task ToggleAsync(int id) {
        var roleGroup = await _context.RoleGroups.FirstOrDefaultAsync(x => x.Id == id);
        if (roleGroup == null) {
            throw new BadRequestException("اطلاعات گروه  یافت نشد");
        }
        // Calling this twice puts the group back in its earlier state.
        roleGroup.IsDelete = !roleGroup.IsDelete;
        await _context.SaveChangesAsync();
    }

    public async Task DeleteAsync(int id) {
        var roleGroup = await _context.RoleGroups.FirstOrDefaultAsync(x => x.Id == id);
        if (roleGroup == null) {
            throw new BadRequestException("اطلاعات گروه  یافت نشد");
        }

        _context.RoleGroups.Remove(roleGroup);
        // Any failure on saving, such as the database refusing to remove a group still referenced
        // elsewhere, is reported as the in-use error.
        try {
            await _context.SaveChangesAsync();
        }
        catch {
            throw new BadRequestException("اطلاعات این  گروه در برنامه استفاده شده و قابل حذف نمی باشد");
        }
    }
}
