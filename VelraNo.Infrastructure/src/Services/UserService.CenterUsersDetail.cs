/*
 * Lists the doctors, assistants and department secretaries linked to departments of the current
 * center's clinic and office as one paged list. Three no-tracking queries load the department
 * links. Each row is mapped through MapToCenterUserDetails with its role, delete flag and
 * without-login flag. The combined list is then deduplicated, sorted and paged in memory, so every
 * call loads the center's whole staff.
 */
using AutoMapper;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Infrastructure.Services;

public partial class UserService : IUserService, IScopedDependency
{
    /// <summary>
    /// Rows are appended doctors first, then assistants, then secretaries, and DistinctBy keeps the
    /// first row per UserId. A user linked as both doctor and assistant is therefore reported as a
    /// doctor. A user in several departments takes the delete flag of whichever link came first.
    /// Assistants and secretaries count as deleted only when they have a UserDetail and their link
    /// is flagged. Assistants with no detail for this center count as without-login, and
    /// secretaries always do.
    /// </summary>
    public async Task<PagedList<GetCenterUserDetailsResponse>> GetCenterUsersDetailAsync(
        GetCenterUsersDetailPagedParamsRequestDto request)
    {
        // Checked first because the paging values below are read from the request.
        Ensure.ArgumentNotNull(request, nameof(request));

        // ClinicId and OfficeId from this value filter all three queries and the assistant-details
        // include.
        var centerInfo = _centerService.GetCenterId();
        var pageNumber = request.PageNumber ?? 1;
        // Neither the defaults nor the supplied values are range-checked.
        var pageSize = request.PageSize ?? 50; // پیش‌فرض 50 رکورد

        // 1. پزشکان
        var doctorsList = await _context.DoctorDepartments
            .Include(x =>
                x.Doctor.User)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId)
            .Select(x => new { x.Doctor, x.IsDelete })
            .AsNoTracking()
            .ToListAsync();

        // 2. منشی‌ها
        var assistants = await _context.AssistantDepartments
            .Include(x => x.Assistant)
            .Include(x => x.Assistant.UserDetail)
            .Include(x => x.Assistant.AssistantDetails.Where(d => d.ClinicId == centerInfo.ClinicId && d.OfficeId == centerInfo.OfficeId))
            .Include(x => x.Assistant.AssistantDepartments)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId)
            .Select(x => new { x.Assistant, x.IsDelete })
            .AsNoTracking()
            .ToListAsync();

        // 3. منشی‌های بخش
        var departmentSecretaries = await _context.SecretaryDepartments
            .Include(x => x.Secretary)
            .Include(x => x.Secretary.UserDetail)
            .Include(x => x.Secretary.SecretaryDepartments)
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId &&
                        x.Department.OfficeId == centerInfo.OfficeId)
            .Select(x => new { x.Secretary, x.IsDelete })
            .AsNoTracking()
            .ToListAsync();

        // ترکیب همه و تبدیل به DTO
        var allUsers = new List<GetCenterUserDetailsResponse>();

        // اضافه کردن پزشکان
        allUsers.AddRange(doctorsList.Select(u => MapToCenterUserDetails(
            u.Doctor.User,
            AppUserType.Doctor,
            u.IsDelete,
            u.Doctor.WithoutLogin)));

        // اضافه کردن منشی‌ها
        allUsers.AddRange(assistants.Select(u => MapToCenterUserDetails(
            u.Assistant,
            AppUserType.Assistant,
            u.Assistant.UserDetail != null && u.IsDelete,
            u.Assistant.AssistantDetails != null && u.Assistant.AssistantDetails.FirstOrDefault() != null
                ? u.Assistant.AssistantDetails.FirstOrDefault()!.WithoutLogin
                : true)));

        // اضافه کردن منشی‌های بخش
        allUsers.AddRange(departmentSecretaries.Select(u => MapToCenterUserDetails(
            u.Secretary,
            AppUserType.Secretary,
            u.Secretary.UserDetail != null && u.IsDelete,
            true)));

        // حذف موارد تکراری براساس UserId
        allUsers = allUsers.DistinctBy(x => x.UserId).ToList();

        // مرتب‌سازی بر اساس شناسه کاربر
        allUsers = allUsers.OrderBy(x => x.UserId).ToList();

        // صفحه‌بندی
        var totalCount = allUsers.Count;
        // With pageNumber 3 and pageSize 50, this skips 100 rows and takes the next 50; a page
        // past the end yields an empty list.
        var pagedUsers = allUsers.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList();
        // Dividing as double keeps the fraction: 120 users at 50 per page gives 2.4, which rounds
        // up to 3, where integer division would give 2.
        var totalPages = (int)Math.Ceiling(totalCount / (double)pageSize);

        // The ExtraData counts cover all deduplicated users, not just the returned page.
        return new PagedList<GetCenterUserDetailsResponse>
        {
            List = pagedUsers,
            Pagination = new PaginationParams
            {
                PageNumber = pageNumber,
                PageSize = pageSize,
                TotalCount = totalCount,
                TotalPages = totalPages
            },
            ExtraData = new
            {
                CountNonDeletedUsers = allUsers.Count(x => !x.IsDeleted),
                CountWithoutLoginUsers = allUsers.Count(x => x.WithoutLogin),
                CountWithLoginUsers = allUsers.Count(x => !x.WithoutLogin)
            }
        };
    }
}
