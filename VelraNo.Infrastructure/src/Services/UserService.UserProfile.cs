/*
 * Builds the profile of the signed-in user for the current center. It loads the user with user
 * types, plus role links and role groups filtered to the center's clinic, office and current user
 * type, then maps the result to UserInfoResponse. Each user-type entry in the mapped result then
 * gets the clinics and offices the user is attached to, along with an id. The user's reachable
 * doctors are attached last. Every database read is no-tracking, so changes to the loaded entity
 * only affect what gets mapped.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using System.Linq;

namespace VelraNo.Infrastructure.Services;

public partial class UserService : IUserService, IScopedDependency
{
    /// <summary>
    /// دریافت اطلاعات پروفایل کاربر
    /// </summary>
    /// <returns></returns>
    public async Task<UserInfoResponse> GetUserProfileAsync()
    {
        // The ClinicId and OfficeId from the center info scope the role filters below. A role link
        // or group must match both values.
        var centerInfo = _centerService.GetCenterId();
        // The null-forgiving operator assumes a request context exists. The user id is read from
        // the identity by GetUserId.
        var userId = _httpContextAccessor.HttpContext!.User.Identity.GetUserId();
        // This user type id is compared against each role link and role group, so roles granted
        // under another type are left out.
        var userTypeId = CurrentUserTypeId();
        // The UserRoles filter relies on && binding tighter than ||. A link is kept when clinic,
        // office and type all match, or when its UserType is null, so a type-less role applies in
        // every center. RoleGroups have no null fallback and need an exact match. AsSplitQuery
        // issues separate queries per included collection, so rows are not multiplied across
        // roles, groups and group roles.
        var user = await _context.Users
            .Include(x => x.UserTypes)
            .Include(x => x.UserRoles.Where(r =>
                r.ClinicId == centerInfo.ClinicId && r.OfficeId == centerInfo.OfficeId && (int?)r.UserType == userTypeId ||
                r.UserType == null))
            .ThenInclude(x => x.Role)
            .Include(x => x.RoleGroups.Where(r =>
                r.ClinicId == centerInfo.ClinicId && r.OfficeId == centerInfo.OfficeId && (int)r.UserType == userTypeId))
            .ThenInclude(x => x.RoleGroup)
            .ThenInclude(x => x.Roles)
            .ThenInclude(x => x.Role)
            .AsNoTracking()
            .AsSplitQuery()
            .FirstOrDefaultAsync(x => x.Id == userId);

        #region  in Json View getrole

        // A user holding the None type gets every role in the table instead of the filtered links.
        // Each role is rebuilt as a new UserRole carrying only Id, DisplayName and Name.
        if (user.UserTypes.Any(x => x.UserTypeId == AppUserType.None))
        {
            var anonymousRole = await _context.Roles.AsNoTracking().ToListAsync();
            user.UserRoles = anonymousRole.Select(x => new UserRole
            {
                Role = new Role
                {
                    Id = x.Id,
                    DisplayName = x.DisplayName,
                    Name = x.Name
                }
            }).ToList();
        }

        // Mapping runs after the role replacement so the dto reflects it. All center lists below
        // are appended to the dto's UserTypes, not to the entity.
        var dto = _mapper.Map<UserInfoResponse>(user);

        #region Include Doctor

        // First requires the mapped UserTypes to contain a Doctor entry whenever IsDoctor is true.
        // Clinics come from the doctor's non-deleted department links and are deduplicated by Id
        // after loading. For example, two departments of one clinic yield that clinic once.
        // Offices are appended after clinics.
        if (user.IsDoctor()) // Doctor,Doctor & Assistant
        {
            var doctorTypes = dto.UserTypes.First(x => x.Id == AppUserType.Doctor);
            var centers = doctorTypes.Centers;
            centers.AddRange((await _context.DoctorDepartments.Include(x => x.Department.Clinic)
                .Include(x => x.Department.Clinic.Departments)
                .Where(x => x.Department.ClinicId != null && x.Doctor.UserId == user.Id && !x.IsDelete)
                .Select(x => x.Department.Clinic).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );

            //بارگزاری مطب ها
            centers.AddRange((await _context.DoctorDepartments.Include(x => x.Department.Office)
                .Include(x => x.Department.Office.Departments)
                .Where(x => x.Department.OfficeId != null && x.Doctor.UserId == user.Id && !x.IsDelete)
                .Select(x => x.Department.Office).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            // DoctorId holds the Doctor row's own key, not the user id. If no Doctor row exists
            // for this user, FirstOrDefaultAsync yields the default value.
            doctorTypes.DoctorId = await _context.Doctors.Where(x => x.UserId == user.Id).Select(x => x.Id)
                .FirstOrDefaultAsync();
        }

        #endregion

        #region Include Secretary

        // Secretary links store the user id directly in SecretaryId, so the same user id is stored
        // as SecretaryId on the dto.
        if (user.IsSecretary()) // Secretary & Assistant
        {
            var doctorDto = dto.UserTypes;
            var secretaryTypes = doctorDto.First(x => x.Id == AppUserType.Secretary);
            var centers = secretaryTypes.Centers;
            centers.AddRange((await _context.SecretaryDepartments.Include(x => x.Department.Clinic)
                .Include(x => x.Department.Clinic.Departments)
                .Where(x => x.Department.ClinicId != null && x.SecretaryId == user.Id && !x.IsDelete)
                .Select(x => x.Department.Clinic).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            //بارگزاری مطب ها 
            centers.AddRange((await _context.SecretaryDepartments.Include(x => x.Department.Office)
                .Where(x => x.Department.OfficeId != null && x.SecretaryId == user.Id && !x.IsDelete)
                .Include(x => x.Department.Office.Departments)
                .Select(x => x.Department.Office).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            secretaryTypes.SecretaryId = user.Id;
        }

        #endregion

        #region Include Assistant

        // This follows the secretary pattern, using AssistantDepartments and AssistantId. The user
        // id is stored as AssistantId.
        if (user.IsAssistant()) // Secretary & Assistant
        {
            var doctorDto = dto.UserTypes;
            var secretaryTypes = doctorDto.First(x => x.Id == AppUserType.Assistant);
            var centers = secretaryTypes.Centers;
            centers.AddRange((await _context.AssistantDepartments.Include(x => x.Department.Clinic)
                .Include(x => x.Department.Clinic.Departments)
                .Where(x => x.Department.ClinicId != null && x.AssistantId == user.Id && !x.IsDelete)
                .Select(x => x.Department.Clinic).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            //بارگزاری مطب ها 
            centers.AddRange((await _context.AssistantDepartments.Include(x => x.Department.Office)
                .Include(x => x.Department.Office.Departments)
                .Where(x => x.Department.OfficeId != null && x.AssistantId == user.Id && !x.IsDelete)
                .Select(x => x.Department.Office).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            secretaryTypes.AssistantId = user.Id;
        }

        #endregion

        #region Include Accountant

        // Accountants reach centers through EmployeeCenters, matched on EmployeeId, rather than
        // through department links.
        if (user.IsAccountant()) //Accountant
        {
            var doctorDto = dto.UserTypes;
            var accountantTypes = doctorDto.First(x => x.Id == AppUserType.Accountant);
            var centers = accountantTypes.Centers;
            centers.AddRange((await _context.EmployeeCenters.Include(x => x.Clinic)
                .Include(x => x.Clinic.Departments)
                .Where(x => x.EmployeeId == user.Id && x.ClinicId != null && !x.IsDelete)
                .Select(x => x.Clinic).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            //بارگزاری مطب ها 
            centers.AddRange((await _context.EmployeeCenters.Include(x => x.Office)
                .Include(x => x.Office.Departments)
                .Where(x => x.EmployeeId == user.Id && x.OfficeId != null && !x.IsDelete)
                .Select(x => x.Office).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()).DistinctBy(x => x.Id)
            );
            accountantTypes.AccountantId = user.Id;
        }

        #endregion

        #region Include Admin

        // Super admins skip this branch. The admin lists are not passed through DistinctBy, so a
        // center linked twice appears twice. A center is also dropped when the clinic or office
        // itself is deleted, not only when the link is.
        if (!user.IsSuperAdmin() && user.IsAdmin()) //Admin
        {
            var doctorDto = dto.UserTypes;
            var adminTypes = doctorDto.First(x => x.Id == AppUserType.Admin);
            var centers = adminTypes.Centers;
            // City and State are included for clinics here, unlike the other branches.
            centers.AddRange(await _context.EmployeeCenters.Include(x => x.Clinic.City.State)
                .Include(x => x.Clinic.Departments)
                .Where(x => x.ClinicId != null && x.EmployeeId == user.Id && !x.Clinic.IsDelete && !x.IsDelete)
                .Select(x => x.Clinic).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()
            );
            //بارگزاری مطب ها 
            centers.AddRange(await _context.EmployeeCenters.Include(x => x.Office.City.State)
                .Include(x => x.Office.Departments)
                .Where(x => x.OfficeId != null && x.EmployeeId == user.Id && !x.Office.IsDelete && !x.IsDelete)
                .Select(x => x.Office).AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync()
            );
            adminTypes.AdminId = user.Id;
        }

        #endregion

        // بگرداندن لیست دکتر های سکرتر 
        var availableDoctors = new List<Doctor>();

        // A doctor's own Doctor rows are added to the available-doctors list.
        if (user.IsDoctor()) // if(user has doctor userType):
        {
            availableDoctors.AddRange(await _context.Doctors
                .Include(x => x.User)
                .Include(x => x.SalamatDoctorSettings)
                .Include(x => x.Expertise)
                .Where(x => x.UserId == user.Id)
                .AsNoTracking().ToListAsync());
        }

        // Secretaries also get the doctors they are linked to, but only doctors having at least
        // one non-deleted department link.
        if (user.IsSecretary())
        {
            availableDoctors.AddRange(await _context.DoctorsSecretaries
                .Include(x => x.Doctor.User)
                .Include(x => x.Doctor.SalamatDoctorSettings)
                .Include(x => x.Doctor.Expertise)
                .Where(x => x.SecretaryId == user.Id && x.Doctor.DoctorDepartments.Any(c => !c.IsDelete))
                .Select(x => x.Doctor)
                .AsNoTracking().ToListAsync());
        }

        // Duplicates are removed by Id after mapping. For example, a user who is both a doctor and
        // their own secretary yields the same doctor from both queries, and it is kept once.
        dto.AvailableDoctors = _mapper.Map<List<DoctorDto>>(availableDoctors)?.DistinctBy(x => x.Id)?.ToList();
        #endregion
        // The returned dto carries the roles, center lists, type ids and available doctors
        // assembled above.
        return dto;
    }
}
