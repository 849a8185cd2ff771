/*
 * Identifies the current user and checks their roles for the running request. The user id is read
 * from the HttpContext identity, and role membership is checked against the UserType, Users and
 * EmployeeCenters tables. The validation methods throw BadRequestException when the check fails,
 * while the Is* methods return a bool. The current user type is instead taken from the Actor claim
 * of the bearer token in the Authorization header.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading.Tasks;
using static System.Net.WebRequestMethods;

namespace VelraNo.Infrastructure.Services
{
    public partial class UserService : IUserService, IScopedDependency
    {
    /// <summary>
    /// Passes only if a UserType row links the current user to SuperAdmin; it needs a live
    /// HttpContext to get the user id.
    /// </summary>
    public async Task ValidateUserIsAdmin()
        {
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            bool HasAccess = await _context.UserType.AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.SuperAdmin);
            if (!HasAccess)
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
        }
        /// <summary>
        /// A single UserType row with either SuperAdmin or Doctor is enough to pass.
        /// </summary>
        public async Task ValidateUserIsAdmin_Doctor()
        {
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            bool HasAccess = await _context.UserType.AnyAsync(x => x.UserId == userId && (x.UserTypeId == AppUserType.SuperAdmin || x.UserTypeId == AppUserType.Doctor));
            if (!HasAccess)
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
        }
        /// <summary>
        /// Only Doctor is accepted here; a user who is only SuperAdmin is rejected.
        /// </summary>
        public async Task ValidateUserIsDoctor()
        {
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            bool hasAccess = await _context.UserType.AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.Doctor);
            if (!hasAccess)
            {
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
            }

        }

        /// <summary>
        /// True only if the user is an employee of a center kept by FilterCenter(centerInfo) and
        /// also holds SuperAdmin; the query task is returned without awaiting.
        /// </summary>
        public Task<bool> IsAdminAsync(int userId, BaseCenterDto centerInfo)
        {
            return _context.EmployeeCenters
            .FilterCenter(centerInfo)
            .AnyAsync(x => x.EmployeeId == userId &&
                         x.Employee.UserTypes.Any(t => t.UserTypeId == AppUserType.SuperAdmin));
        }

        public bool IsAuthenticated()
        {
            // The null-conditional chain makes this return false outside a request or when there
            // is no identity, instead of throwing.
            return _httpContextAccessor.HttpContext?.User?.Identity?.IsAuthenticated ?? false;
        }

        public async Task<bool> IsSuperAdminAsync(int userId)
        {
            // Checks SuperAdminSoftware, a different value from the SuperAdmin used by the other
            // checks.
            return await _context.Users.AnyAsync(x =>
                x.Id == userId &&
                x.UserTypes.Any(t => t.UserTypeId == AppUserType.SuperAdminSoftware));
        }

        public int CurrentUserId()
        {
            return _httpContextAccessor.HttpContext.User.Identity.GetUserId();
        }

        public AppUserType CurrentUserTypeId()
        {
            // Removes "bearer" in any letter case from the first Authorization value, so "Bearer
            // abc" becomes " abc"; if the header is absent, FirstOrDefault gives null and the
            // Replace call throws.
            var token = _httpContextAccessor.HttpContext.Request.Headers.Authorization.FirstOrDefault().Replace("bearer", "", StringComparison.InvariantCultureIgnoreCase);
            // Enum.TryParse accepts either an enum name or a numeric string as the Actor claim
            // value.
            if (!Enum.TryParse<AppUserType>(_jwtService.GetClaim(token, ClaimTypes.Actor), out var userType))
            {
                throw new BadRequestException("نقش کاربر مشخص نشده است");
            }
            return userType;
        }

        public AppUserType? TryGetCurrentUserTypeId()
        {
            // Any failure in CurrentUserTypeId becomes null here, including a missing header or an
            // unparsable claim.
            try
            {
                return CurrentUserTypeId();
            }
            catch
            {
                return null;
            }
        }
        public async Task<UserInfoForLoginResponse> GetUserInfoForLoginAsync(int userId)
        {
            // Loads UserTypes with the user and does not track the entity, then passes it to the
            // overload that takes the entity.
            var user = await _context.Users
                .Include(x => x.UserTypes)
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.Id == userId);

            if (user is null)
            {
                throw new BadRequestException("اطلاعات کاربر یافت نشد");
            }

            return await GetUserInfoForLoginAsync(user);

        }

        public static bool IsValidNationalCode(string nationalId)
        {
            return true;
        }
    }
}
