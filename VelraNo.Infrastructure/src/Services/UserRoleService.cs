/*
 * Manages which roles and role groups a user holds under one user type, with all reads and writes
 * scoped to the current center. Each update method validates the user, the user type and the ids
 * it is given. It then clears the existing assignments and writes new ones inside one database
 * transaction, using immediate bulk deletes plus tracked inserts. Read methods project roles or
 * groups into response DTOs, and Manager users can be given every role in a center in one call.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Requests.UserRoles;
using VelraNo.Application.DTOs.Responses.UserRoles;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public class UserRoleService : IUserRoleService, IScopedDependency
    {
        private readonly ApplicationDbContext _context;
        private readonly ILicenseService _licenseService;
        private readonly ICenterService _centerService;

        public UserRoleService(ApplicationDbContext context,
            ILicenseService licenseService,
            ICenterService centerService)
        {
            _context = context;
            _licenseService = licenseService;
            _centerService = centerService;
        }

        public async Task UpdateUserRolesAsync(UpdateUserRolesDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            if (request.UserType == AppUserType.Admin)
                throw new BadRequestException("ویراش نقش این کاربر امکان پذیر نمی باشد");

            if (request.UserRoles is null || !request.UserRoles.Distinct().Any())
                throw new BadRequestException("ارسال حداقل یک نقش الزامی می باشد");

            // Each validation runs a separate query and throws BadRequestException before any data
            // is changed.
            if (! await _context.Users.AnyAsync(x => x.Id == request.UserId))
                throw new BadRequestException("اطلاعات کاربر یافت نشد" );

            if (!await _context.UserType.AnyAsync(x => x.UserId == request.UserId && x.UserTypeId == request.UserType))
                throw new BadRequestException($"کاربر  نقشی با عنوان  '{request.UserType.GetDisplayName()}' ندارد" );

            // The center read here is passed to FilterCenter on every query and stamped on new
            // rows with SetCenter, so assignments in other centers are never read or removed.
            var centerInfo = _centerService.GetCenterId();

            // Duplicates are dropped so each role is inserted once; for example, [3, 3, 5] becomes
            // [3, 5].
            request.UserRoles = request.UserRoles.Distinct().ToArray();
            // Rows with a null UserType are loaded too, so the RemoveRange below also clears
            // user-type-neutral assignments for this user.
            var userRoles = await _context.UserRoles.FilterCenter(centerInfo)
                        .Where(x => (x.UserType == null || x.UserType == request.UserType) && x.UserId == request.UserId).ToListAsync();

            // The group delete runs immediately against the database, outside the change tracker,
            // so it runs in a transaction that is rolled back if a later role check throws.
            await using var dbContextTransaction = await _context.Database.BeginTransactionAsync();
            await _context.UserRoleGroups.FilterCenter(centerInfo).Where(x => x.UserId == request.UserId
                && x.UserType == request.UserType).ExecuteDeleteAsync();
            // These removals are only tracked; they reach the database at SaveChangesAsync, after
            // every requested role id has been checked.
            _context.UserRoles.RemoveRange(userRoles);

            foreach (var role in request.UserRoles)
            {
                // Checks each id with its own query; an unknown id throws mid-loop, and the
                // transaction is rolled back when it is disposed without a commit.
                if (await _context.Roles.AllAsync(x => x.Id != role))
                    throw new BadRequestException($"نقشی با کد {role} یافت نشد");

                var item = new UserRole
                {
                    UserId = request.UserId,
                    RoleId = role,
                    UserType = request.UserType
                };
                item.SetCenter(centerInfo);
                _context.UserRoles.Add(item);
            }

            // Saving before the commit makes the tracked removals and inserts part of the same
            // transaction as the group delete.
            await _context.SaveChangesAsync();
            await dbContextTransaction.CommitAsync();
        }

        public async Task UpdateUserRoleGroupAsync(UpdateUserRoleGroupDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            if (request.UserType == AppUserType.Admin)
                throw new BadRequestException("ویراش نقش این کاربر امکان پذیر نمی باشد");

            if (! await _context.Users.AnyAsync(x => x.Id == request.UserId))
                throw new BadRequestException("اطلاعات کاربر یافت نشد" );

            if (!await _context.UserType.AnyAsync(x => x.UserId == request.UserId && x.UserTypeId == request.UserType))
                throw new BadRequestException($"کاربر  نقشی با عنوان  '{request.UserType.GetDisplayName()}' ندارد" );

            if (await _context.RoleGroups.AllAsync(x => x.Id != request.RoleGroupId))
                throw new BadRequestException("اطلاعات گروه یافت نشد");

            var centerInfo = _centerService.GetCenterId();

            await using var dbContextTransaction = await _context.Database.BeginTransactionAsync();

            // Both deletes run immediately, so the transaction is needed for them to be undone if
            // SaveChangesAsync fails. Unlike UpdateUserRolesAsync, rows whose UserType is null are
            // not matched here and remain.
            await _context.UserRoleGroups.FilterCenter(centerInfo)
               .Where(x => x.UserId == request.UserId && x.UserType == request.UserType)
               .ExecuteDeleteAsync();

            await _context.UserRoles.FilterCenter(centerInfo)
                .Where(x => x.UserId == request.UserId && x.UserType == request.UserType)
                .ExecuteDeleteAsync();

            // After this call the user type holds exactly one role group and no individual roles
            // with that exact UserType.
            var userRoleGroup = new UserRoleGroup()
            {
                UserId = request.UserId,
                RoleGroupId = request.RoleGroupId,
                UserType = request.UserType
            };
            userRoleGroup.SetCenter(centerInfo);
            _context.UserRoleGroups.Add(userRoleGroup);

            await _context.SaveChangesAsync();
            await dbContextTransaction.CommitAsync();
        }

        public async Task<IEnumerable<GetUserRolesResponse>> GetUserRolesAsync(GetUserRolesDto request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerInfo = _centerService.GetCenterId();

            // The account status check runs before any role lookup. Any failure it raises stops
            // the method before the user type is checked.
            await _licenseService.CheckAccountStatusAsync(centerInfo.ClinicId, centerInfo.OfficeId);

            if (!await _context.UserType.AnyAsync(x => x.UserId == request.UserId && x.UserTypeId == request.UserType))
                throw new BadRequestException($"کاربر  نقشی با عنوان  '{request.UserType.GetDisplayName()}' ندارد");

            // An Admin user receives every role in the system, built from the Roles table and not
            // from UserRoles rows. The result is therefore not limited to the current center.
            if (request.UserType == AppUserType.Admin
                && await _context.UserType.AnyAsync(x => x.UserId == request.UserId && x.UserTypeId == AppUserType.Admin))
                return await _context.Roles.Select(x => new GetUserRolesResponse
                {
                    Name = x.Name,
                    DisplayName = x.DisplayName,
                    Id = x.Id
                })
                .ToListAsync();

            // For all other types, the result includes the user's center-scoped assignments for
            // the requested type plus those with a null UserType.
            return await _context.UserRoles.FilterCenter(centerInfo).Where(x =>
                    (x.UserType == null ||
                    x.UserType == request.UserType) &&
                    x.UserId == request.UserId
                    ).Select(x => new GetUserRolesResponse
                    {
                        Name = x.Role.Name,
                        DisplayName = x.Role.DisplayName,
                        Id = x.RoleId
                    })
                    .ToListAsync();
        }

        /// <summary>
        /// Returns groups for every user type the user has in the current center. The type is
        /// included in each response item so callers can tell them apart.
        /// </summary>
        public async Task<IEnumerable<GetUserRolesGroupResponse>> GetUserRoleGroupsAsync(int userId)
        {
            var centerInfo = _centerService.GetCenterId();
            return await _context.UserRoleGroups.FilterCenter(centerInfo).Where(x => x.UserId == userId)
                .Select(x => new GetUserRolesGroupResponse
                {
                    RoleGroupId = x.RoleGroupId,
                    Name = x.RoleGroup.Name,
                    UserType = x.UserType
                })
                .ToListAsync();
        }

        /// <summary>
        /// Does nothing for any user type other than Manager. The center comes from the caller
        /// rather than from ICenterService.
        /// </summary>
        public async Task AssignDefaultRolesAsync(int userId, AppUserType userType, BaseCenterDto centerInfo)
        {
            if (userType == AppUserType.Manager)
            {
                var allRoles = await _context.Roles.Select(x => x.Id).ToListAsync();
                // Deletes the user's roles in that center for all user types, not only Manager,
                // before inserting the full role list.
                await _context.UserRoles.FilterCenter(centerInfo).Where(x => x.UserId == userId).ExecuteDeleteAsync();
                // ClinicId and OfficeId are copied from centerInfo directly, so the new rows land
                // in the center passed in.
                _context.UserRoles.AddRange(allRoles.Select(role => new UserRole
                {
                    UserId = userId,
                    RoleId = role,
                    UserType = userType,
                    ClinicId = centerInfo.ClinicId,
                    OfficeId = centerInfo.OfficeId,
                }).ToList());
                // Only the inserts go through this save; the delete above has already run, and no
                // transaction is opened here.
                await _context.SaveChangesAsync();
            }
        }
    }
}
