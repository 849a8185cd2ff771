/*
 * Builds the profile a user receives at login. It maps the User entity to a
 * UserInfoForLoginResponse with AutoMapper. Then, for each role the user holds, it fills that
 * role's entry in result.UserTypes with the clinics and offices (centers) the role may use, plus a
 * role-specific id. Doctor, secretary and assistant centers come from department link tables, are
 * loaded into memory and are grouped by clinic or office id. Accountant and admin centers come
 * from EmployeeCenters rows projected through the mapper. Super admins get every clinic and office
 * that is not deleted.
 */
using System.Data;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Responses.Clinic;
using AutoMapper.Internal;

namespace VelraNo.Infrastructure.Services
{
    public partial class UserService : IUserService, IScopedDependency
    {
        /// <summary>
        /// Returns null when no user is given; otherwise it returns the mapped response with role
        /// entries filled. The role blocks run one after another, so a user with several roles has
        /// each matching entry filled in turn. Every block finds its entry with First, which throws
        /// InvalidOperationException if the mapped UserTypes lacks an entry for a role the user
        /// reports.
        /// </summary>
        public async Task<UserInfoForLoginResponse?> GetUserInfoForLoginAsync(User? user)
        {
            if (user == null)
            {
                return null;
            }

            var result = _mapper.Map<UserInfoForLoginResponse>(user);

            if (user.IsDoctor())
            {
                // Only the two credential columns are read. If the user has no Doctors row,
                // automation is null, both IsNullOrWhiteSpace checks see null and return true, and
                // HasAutomation comes out false. It is true only when both the username and the
                // password are non-blank.
                var automation = await _context.Doctors
                    .Where(x => x.UserId == user.Id)
                    .Select(x => new { x.AutomationUsername, x.AutomationPassword })
                    .FirstOrDefaultAsync();

                result.HasAutomation = 
                    !string.IsNullOrWhiteSpace(automation?.AutomationUsername) &&
                    !string.IsNullOrWhiteSpace(automation?.AutomationPassword);
            }

            if (user.IsDoctor())
            {
                var doctor = result.UserTypes.First(x => x.Id == AppUserType.Doctor);
                
                // Clinic centers for the doctor come from DoctorDepartments rows that are not
                // deleted and whose department belongs to a clinic that is not deleted.
                // ToListAsync runs the query first, so GroupBy and the building of CenterResponse
                // happen in memory. For example, links to two departments of clinic 5 and one of
                // clinic 7 produce two centers: clinic 5 with two departments and clinic 7 with
                // one. Each center's name comes from the group's first row.
                doctor.Centers.AddRange((await _context.DoctorDepartments
                .Where(x => x.Doctor.UserId == user.Id && !x.IsDelete && x.Department.ClinicId != null &&
                            !x.Department.Clinic.IsDelete)
                .Select(x => new 
                {
                    ClinicId = x.Department.ClinicId!.Value,
                    ClinicName = x.Department.Clinic.Name,
                    DepartmentId = x.Department.Id,
                    DepartmentTitle = x.Department.Title,
                    DepartmentType = x.Department.Type
                })
                .ToListAsync())
                .GroupBy(x => x.ClinicId)
                .Select(g => new CenterResponse
                {
                    Id = g.Key,
                    Name = g.First().ClinicName,
                    IsClinic = true,
                    Departments = g.Select(d => new GetDepartmentResponse
                    {
                        Id = d.DepartmentId,
                        Title = d.DepartmentTitle,
                        Type = d.DepartmentType
                    }).ToList()
                })
                .DistinctBy(x => x.Id)
                .ToList());

                // Same shape as the clinic query, but keyed on OfficeId, with the name taken from
                // Office.Title. IsClinic is not set here, and that is what tells these office
                // centers apart from the clinic ones added just before.
                doctor.Centers.AddRange((await _context.DoctorDepartments
                .Where(x => x.Doctor.UserId == user.Id && !x.IsDelete && x.Department.OfficeId != null &&
                            !x.Department.Office.IsDelete)
                .Select(x => new 
                {
                    OfficeId = x.Department.OfficeId!.Value,
                    OfficeName = x.Department.Office.Title,
                    DepartmentId = x.Department.Id,
                    DepartmentTitle = x.Department.Title,
                    DepartmentType = x.Department.Type
                })
                .ToListAsync())
                .GroupBy(x => x.OfficeId)
                .Select(g => new CenterResponse
                {
                    Id = g.Key,
                    Name = g.First().OfficeName,
                    Departments = g.Select(d => new GetDepartmentResponse
                    {
                        Id = d.DepartmentId,
                        Title = d.DepartmentTitle,
                        Type = d.DepartmentType
                    }).ToList()
                })
                .DistinctBy(x => x.Id)
                .ToList());

                // The id comes from the Doctors row linked to this user. If there is no such row,
                // FirstOrDefaultAsync leaves the default value of the id's type.
                doctor.DoctorId = await _context.Doctors
                    .Where(x => x.UserId == user.Id)
                    .Select(x => x.Id)
                    .FirstOrDefaultAsync();
            }

            if (user.IsSecretary())
            {
                var secretary = result.UserTypes.First(x => x.Id == AppUserType.Secretary);

                // Secretaries are linked by SecretaryId compared directly with the user id, where
                // doctors go through Doctor.UserId. Grouping and center building follow the doctor
                // clinic query.
                secretary.Centers.AddRange((await _context.SecretaryDepartments
                .Where(x => x.SecretaryId == user.Id && !x.IsDelete && x.Department.ClinicId != null &&
                            !x.Department.Clinic.IsDelete)
                .Select(x => new 
                {
                    ClinicId = x.Department.ClinicId!.Value,
                    ClinicName = x.Department.Clinic.Name,
                    DepartmentId = x.Department.Id,
                    DepartmentTitle = x.Department.Title,
                    DepartmentType = x.Department.Type
                })
                .ToListAsync())
                .GroupBy(x => x.ClinicId)
                .Select(g => new CenterResponse
                {
                    Id = g.Key,
                    Name = g.First().ClinicName,
                    IsClinic = true,
                    Departments = g.Select(d => new GetDepartmentResponse
                    {
                        Id = d.DepartmentId,
                        Title = d.DepartmentTitle,
                        Type = d.DepartmentType
                    }).ToList()
                })
                .DistinctBy(x => x.Id)
                .ToList());

                // Office centers for the secretary, grouped by OfficeId, with IsClinic left unset.
                secretary.Centers.AddRange((await _context.SecretaryDepartments
                .Where(x => x.SecretaryId == user.Id && !x.IsDelete && x.Department.OfficeId != null &&
                            !x.Department.Office.IsDelete)
                .Select(x => new 
                {
                    OfficeId = x.Department.OfficeId!.Value,
                    OfficeName = x.Department.Office.Title,
                    DepartmentId = x.Department.Id,
                    DepartmentTitle = x.Department.Title,
                    DepartmentType = x.Department.Type
                })
                .ToListAsync())
                .GroupBy(x => x.OfficeId)
                .Select(g => new CenterResponse
                {
                    Id = g.Key,
                    Name = g.First().OfficeName,
                    Departments = g.Select(d => new GetDepartmentResponse
                    {
                        Id = d.DepartmentId,
                        Title = d.DepartmentTitle,
                        Type = d.DepartmentType
                    }).ToList()
                })
                .DistinctBy(x => x.Id)
                .ToList());

                // The secretary id is the user's own id, not a separate table key.
                secretary.SecretaryId = user.Id;
            }

            if (user.IsAssistant())
            {
                var assistant = result.UserTypes.First(x => x.Id == AppUserType.Assistant);

                // A department link counts only if logging in is allowed there. It is kept when
                // the assistant has no AssistantDetails row with the department's clinic and
                // office pair, or has at least one such row with WithoutLogin false. If every
                // matching row has WithoutLogin true, both parts of the OR are false and that
                // department's clinic is left out.
                assistant.Centers.AddRange((await _context.AssistantDepartments
                .Where(x => x.AssistantId == user.Id && !x.IsDelete && 
                            (!x.Assistant.AssistantDetails.Any(d => d.ClinicId == x.Department.ClinicId && d.OfficeId == x.Department.OfficeId) || 
                             x.Assistant.AssistantDetails.Any(d => d.ClinicId == x.Department.ClinicId && d.OfficeId == x.Department.OfficeId && !d.WithoutLogin)) && 
                            x.Department.ClinicId != null && !x.Department.Clinic.IsDelete)
                .Select(x => new 
                {
                    ClinicId = x.Department.ClinicId!.Value,
                    ClinicName = x.Department.Clinic.Name,
                    DepartmentId = x.Department.Id,
                    DepartmentTitle = x.Department.Title,
                    DepartmentType = x.Department.Type
                })
                .ToListAsync())
                .GroupBy(x => x.ClinicId)
                .Select(g => new CenterResponse
                {
                    Id = g.Key,
                    Name = g.First().ClinicName,
                    IsClinic = true,
                    Departments = g.Select(d => new GetDepartmentResponse
                    {
                        Id = d.DepartmentId,
                        Title = d.DepartmentTitle,
                        Type = d.DepartmentType
                    }).ToList()
                })
                .DistinctBy(x => x.Id)
                .ToList());

                // Office centers for the assistant, under the same AssistantDetails login rule as
                // the clinic query, grouped by OfficeId, with IsClinic left unset.
                assistant.Centers.AddRange((await _context.AssistantDepartments
                .Where(x => x.AssistantId == user.Id && !x.IsDelete && 
                            (!x.Assistant.AssistantDetails.Any(d => d.ClinicId == x.Department.ClinicId && d.OfficeId == x.Department.OfficeId) || 
                             x.Assistant.AssistantDetails.Any(d => d.ClinicId == x.Department.ClinicId && d.OfficeId == x.Department.OfficeId && !d.WithoutLogin)) && 
                            !x.Department.Office.IsDelete)
                .Select(x => new 
                {
                    OfficeId = x.Department.OfficeId!.Value,
                    OfficeName = x.Department.Office.Title,
                    DepartmentId = x.Department.Id,
                    DepartmentTitle = x.Department.Title,
                    DepartmentType = x.Department.Type
                })
                .ToListAsync())
                .GroupBy(x => x.OfficeId)
                .Select(g => new CenterResponse
                {
                    Id = g.Key,
                    Name = g.First().OfficeName,
                    Departments = g.Select(d => new GetDepartmentResponse
                    {
                        Id = d.DepartmentId,
                        Title = d.DepartmentTitle,
                        Type = d.DepartmentType
                    }).ToList()
                })
                .DistinctBy(x => x.Id)
                .ToList());

                // As with secretaries, the role id is the user id itself.
                assistant.AssistantId = user.Id;
            }

            if (user.IsAccountant())
            {
                // Accountant centers come from the user's EmployeeCenters rows. Each row is
                // switched to its Clinic or Office, and ProjectTo builds CenterResponse from the
                // mapper's configuration.
                var accountant = result.UserTypes.First(x => x.Id == AppUserType.Accountant);

                // برای کار کردن include که بصورت ومت استفاده می شود باید در نهایت چیزی که فراخوانی می شود به یک تسک باشد یعنی مثلا باید از تولیست اسینک
                
                accountant.Centers.AddRange((await _context.EmployeeCenters
                .Include(x => x.Clinic)
                    .ThenInclude(x => x.Departments)
                .Where(x => x.ClinicId != null && x.EmployeeId == user.Id && !x.Clinic.IsDelete && !x.IsDelete)
                .Select(x => x.Clinic)
                .AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync())
                .DistinctBy(x => x.Id));

                // The same pattern for offices. DistinctBy on the materialized list keeps one
                // center when several EmployeeCenters rows point to the same office, as the clinic
                // query does for clinics.
                accountant.Centers.AddRange((await _context.EmployeeCenters
                .Include(x => x.Office)
                    .ThenInclude(x => x.Departments)
                .Where(x => x.OfficeId != null && x.EmployeeId == user.Id && !x.Office.IsDelete && !x.IsDelete)
                .Select(x => x.Office)
                .AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync())
                .DistinctBy(x => x.Id));

                // The accountant id is the user id.
                accountant.AccountantId = user.Id;
            }

            // A super admin gets every clinic and office that is not deleted, with no filter by
            // EmployeeCenters. The admin block below sits in the else branch, so it runs only for
            // users who are not super admins.
            if (user.IsSuperAdmin())
            {
                var superAdmin = result.UserTypes.First(x => x.Id == AppUserType.SuperAdmin);

                // Clinics are added first and offices second. Both lists are taken as they come,
                // without DistinctBy.
                superAdmin.Centers.AddRange(await _context.Clinics
                .Include(x => x.Departments)
                .Include(x => x.City)
                    .ThenInclude(x => x.State)
                .Where(x => !x.IsDelete)
                .AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync());

                superAdmin.Centers.AddRange(await _context.Offices
                .Include(x => x.Departments)
                .Include(x => x.City)
                    .ThenInclude(x => x.State)
                .Where(x => !x.IsDelete)
                .AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync());

                // A super admin who is also an accountant has the full clinic and office lists
                // added to the accountant entry as well. They go on top of the
                // EmployeeCenters-based centers the accountant block already added.
                if (user.IsAccountant())
                {
                    var accountant = result.UserTypes.First(x => x.Id == AppUserType.Accountant);

                    accountant.Centers.AddRange(await _context.Clinics
                    .Include(x => x.Departments)
                    .Include(x => x.City)
                        .ThenInclude(x => x.State)
                    .Where(x => !x.IsDelete)
                    .AsNoTracking()
                    .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                    .ToListAsync());

                    accountant.Centers.AddRange(await _context.Offices
                    .Include(x => x.Departments)
                    .Include(x => x.City)
                        .ThenInclude(x => x.State)
                    .Where(x => !x.IsDelete)
                    .AsNoTracking()
                    .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                    .ToListAsync());
                }
            }
            else if (user.IsAdmin())
            {
                // Reached only when the user is an admin and not a super admin.
                var admin = result.UserTypes.First(x => x.Id == AppUserType.Admin);
                
                // Admin clinic centers come from this user's EmployeeCenters rows, projected
                // through the mapper. Repeated clinics are not removed here; the deduplication
                // below handles them.
                admin.Centers.AddRange(await _context.EmployeeCenters
                .Include(x => x.Clinic)
                    .ThenInclude(x => x.City)
                    .ThenInclude(x => x.State)
                .Include(x => x.Clinic)
                    .ThenInclude(x => x.Departments)
                .Where(x => x.ClinicId != null && x.EmployeeId == user.Id && !x.Clinic.IsDelete && !x.IsDelete)
                .Select(x => x.Clinic)
                .AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync());

                // Admin office centers come from the same source and go into the same list as the
                // clinic centers.
                admin.Centers.AddRange(await _context.EmployeeCenters
                .Include(x => x.Office)
                    .ThenInclude(x => x.City)
                    .ThenInclude(x => x.State)
                .Include(x => x.Office)
                    .ThenInclude(x => x.Departments)
                .Where(x => x.OfficeId != null && x.EmployeeId == user.Id && !x.Office.IsDelete && !x.IsDelete)
                .Select(x => x.Office)
                .AsNoTracking()
                .ProjectTo<CenterResponse>(_mapper.ConfigurationProvider)
                .ToListAsync());

                // Deduplicates on Id together with IsClinic and IsOffice, so a clinic and an
                // office that share an id both stay, as long as their flags differ. For example,
                // clinic 4 listed twice and office 4 once leave clinic 4 and office 4. Assigning a
                // new list replaces the one built above.
                admin.Centers = admin.Centers.DistinctBy(x => new { x.Id, x.IsClinic, x.IsOffice }).ToList();
                // The admin id is the user id.
                admin.AdminId = user.Id;
            }

            // Role entries for roles the user does not hold keep whatever values the mapping gave
            // them.
            return result;
        }
    }
}
