/*
 * Issues a JWT scoped to one clinic or office for the current user, building on the bearer token
 * already sent with the request. The requested user type and center are first checked against the
 * user's login info, and a mismatch raises BadRequestException. The user is then loaded with the
 * roles for that type, and the center's unique id is looked up and written into the request. Admin
 * and Owner are given every role. The shaped user, the altered request and the incoming token go
 * to the JWT service.
 */
using System.Text.Json;
using AutoMapper;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Models;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class AccountService : IAccountService, IScopedDependency
{
    public async Task<JwtToken> GetCenterTokenAsync(LogInToCenterRequestDto request)
    {
        var userId = _userService.CurrentUserId();
        var authorization = _httpContextAccessor.HttpContext.Request.Headers.Authorization.FirstOrDefault();
        // Only the word is removed, case-insensitively, so "Bearer abc" becomes " abc" with its
        // leading space kept.
        var token = authorization.Replace("bearer", "", StringComparison.InvariantCultureIgnoreCase);
        var userInfo = await _userService.GetUserInfoForLoginAsync(userId);

        // Its Centers list is what both center checks below are tested against.
        var userType =
            userInfo.UserTypes.FirstOrDefault(x => x.Id == request.UserType);
        if (userType == null)
        {
            throw new BadRequestException(
                $"کاربر  نقشی با عنوان  '{request.UserType.GetDisplayName()}' ندارد");
        }

        // The clinic takes precedence. The office is only checked when no ClinicId is given, and
        // is otherwise left out of the token.
        // Centre ids are compared with the ids of the centers in the user's login info.
        if (request.ClinicId.HasValue)
        {
            if (userType.Centers.Any(x => x.Id == request.ClinicId) == false)
            {
                throw new BadRequestException(
                    $"کاربر مجوز ورود با نقش '{request.UserType.GetDisplayName()}' در این مرکز را ندارد");
            }

            // The request is mutated in place, and CreateCenterToken receives this same object.
            request.OfficeId = null;
        }
        else if (userType.Centers.Any(x => x.Id == request.OfficeId) == false)
        {
            throw new BadRequestException(
                $"کاربر مجوز ورود با نقش '{request.UserType.GetDisplayName()}' در این مرکز را ندارد");
        }

        // Roles with no UserType count for every type, and role groups must match exactly. The
        // entity is untracked, so the UserRoles and UserTypes changes below only shape token input
        // and are never saved.
        var user = await _context.Users
            .Include(x => x.UserRoles.Where(r =>
                r.UserType == null || r.UserType == request.UserType))
            .ThenInclude(x => x.Role)
            .Include(x=>x.RoleGroups.Where(r=>r.UserType == request.UserType))
            .ThenInclude(x => x.RoleGroup)
            .ThenInclude(x => x.Roles)
            .ThenInclude(x => x.Role)
            .AsNoTracking()
            .AsSplitQuery()
            .FirstOrDefaultAsync(x => x.Id == userId);



        // Guid.Empty marks "not found", since FirstOrDefaultAsync yields the default Guid when no
        // row matches.
        var centerUniqeId = Guid.Empty;
        if (request.ClinicId == null)
        {
            centerUniqeId = await _context.Offices.Where(x => x.Id == request.OfficeId)
                .Select(x => x.UniqeId).FirstOrDefaultAsync();
        }
        else
        {
            centerUniqeId = await _context.Clinics.Where(x => x.Id == request.ClinicId)
                .Select(x => x.UniqeId).FirstOrDefaultAsync();
        }

        // This also rejects a center whose stored UniqeId is itself empty.
        if (centerUniqeId == Guid.Empty)
        {
            throw new BadRequestException("کد یکتای مرکز ایجاد نشده است");
        }

        request.CenterId = centerUniqeId.ToString();

        if (request.UserType == AppUserType.Admin || request.UserType == AppUserType.Owner)
        {
            // The filtered roles are replaced by every row in Roles, each copied with only Id,
            // DisplayName and Name.
            user.UserRoles = await _context.Roles.Select(x => new UserRole()
                {
                    Role = new Role()
                    {
                        Id = x.Id,
                        DisplayName = x.DisplayName,
                        Name = x.Name
                    }
                })
                .ToListAsync();
        }

        // The token sees exactly one user type, the requested one.
        user.UserTypes = new List<UserType>(1)
        {
            new UserType()
            {
                UserTypeId = request.UserType,
            }
        };


        var result = _jwtService.CreateCenterToken(user, request, token);

        return result;
    }
}
