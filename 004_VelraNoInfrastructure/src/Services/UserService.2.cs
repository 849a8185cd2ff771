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
    public async Task ValidateUserIsAdmin()
        {
            // Assumes a current HttpContext with an identity; GetUserId supplies the numeric id.
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            // Any matching UserType row grants access; the user may hold other types as well.
            bool HasAccess = await _context.UserType.AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.SuperAdmin);
            if (!HasAccess)
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
        }
        public async Task ValidateUserIsAdmin_Doctor()
        {
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            // Either Superadmin or Doctor is enough to pass.
            bool HasAccess = await _context.UserType.AnyAsync(x => x.UserId == userId && (x.UserTypeId == AppUserType.SuperAdmin || x.UserTypeId == AppUserType.Doctor));
            if (!HasAccess)
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
        }
        public async Task ValidateUserIsDoctor()
        {
            int userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            bool hasAccess = await _context.UserType.AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.SuperAdmin);
            if (!hasAccess)
            {
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
            }

        }

        /// <summary>
        /// True only when the user is linked to a center that passes FilterCenter and also holds
        /// the Superadmin type.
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
            // Safe to call outside a request; with no HttpContext or identity it reports false.
            return _httpContextAccessor.HttpContext?.User?.Identity?.IsAuthenticated ?? false;
        }

        /// <summary>
        /// Checks SuperAdminSoftware, which is a different type from the Superadmin that the
        /// Validate methods check.
        /// </summary>
        public async Task<bool> IsSuperAdminAsync(int userId)
        {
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
            // The role is read from the Actor claim of the raw bearer token, not from
            // HttpContext.User. Every occurrence of "bearer" in the header is removed regardless
            // of case. A missing Authorization header makes FirstOrDefault return null, which
            // throws before the parse.
            var String = _httpContextAccessor.HttpContext.Request.Headers.Authorization.FirstOrDefault().Replace("bearer", "", StringComparison.InvariantCultureIgnoreCase);
            // A claim that is missing or does not parse as AppUserType raises a
            // BadRequestException.
            if (!Enum.TryParse<AppUserType>(_jwtService.GetClaim(String, ClaimTypes.Actor), out var userType))
            {
                throw new BadRequestException("نقش کاربر مشخص نشده است");
            }
            return userType;
        }

        /// <summary>
        /// Any failure while reading the role, including a missing header or HttpContext, becomes
        /// null instead of an exception.
        /// </summary>
        public AppUserType? TryGetCurrentUserTypeId()
        {
            try
            {
                return CurrentUserTypeId();
            }
            catch
            {
                return null;
            }
        }


        public async Task<UserInfoForLoginResponse> GetUserInfoForLoginAsync(User user)
        {
            // Percentages start with every type except Doctor, carrying its stored Percentage.
            // Doctor is re-added in the loop with value 0, and Secretary and Assistant are added a
            // second time there. A secretary or assistant therefore has two entries with the same
            // key.
            var userTypeKeyValues = user.UserTypes.Where(x => x.UserTypeId != AppUserType.Doctor)
                .Select(x => new KeyValueDto<int, decimal> { Key = (int)x.UserTypeId, Value = x.Percentage, AutoIncludeInPritanex = x.AutoIncludeInPritanex })
                .ToList();

            var Offices = await _context.UserOfficeDepartments
      .Where(x => x.UserId == user.Id)
      .Select(x => new CenterRequest
      {
          Id = x.OfficeId,
          IsClinic = false
      })
      .ToListAsync();
            var Clinic = await _context.UserClinicDepartments
      .Where(x => x.UserId == user.Id)
      .Select(x => new CenterRequest
      {
          IsClinic = true,
          Id = x.ClinicId
      })
      .ToListAsync();
            // Offices come before clinics here, but the loop below fills Clinics and Offices as
            // separate lists, so this order does not affect the result. A center reached through
            // several departments appears once per department in this list.
            var Allcenters = Offices.Concat(Clinic).ToList();
            var results = new UserInfoForLoginResponse
            {
                Clinics = [],
                Offices = []
            };
            bool HasAccessToSuperAdminSoftware = false;
            // SuperAdminSoftware users get every clinic appended on top of their own assignments.
            // The duplicate checks in the loop keep each clinic from being added twice.
            if (user.UserTypes.Any(x => x.UserTypeId == AppUserType.SuperAdminSoftware))
            {
                var Centers = await _context.Clinics.Select(x => new CenterRequest
                {
                    Id = x.Id,
                    IsClinic = true
                }).ToListAsync();
                Allcenters.AddRange(Centers);
                HasAccessToSuperAdminSoftware = true;

            }

            foreach (var center in Allcenters)
            {
                // The Any check on results skips centers already loaded, so each distinct clinic
                // or office costs one query no matter how many department rows point at it. The
                // query is still issued once per distinct center.
                if (center.IsClinic && !results.Clinics.Any(x => x.Id == center.Id))
                {
                    var items = await _context.Clinics.Select(x => new CenterResponse
                    {
                        Id = x.Id,
                        Name = x.Title,
                        IsClinic = true,
                        Departments = x.ClinicDepartments.Select(d => new Application.DTOs.Requests.Departmetns.GetDepartmentResponse
                        {
                            Title = d.Department.Title,
                            Id = d.Id,
                            Type = d.Department.DepartmentType,
                            CenterId = center.Id
                        }).FilterDepartments(user.UserTypes, center.Id)
                    })
                        .Where(x => x.Id == center.Id)
                        .ToListAsync();

                    if (items.Count > 0)
                        results.Clinics.AddRange(items);

                }
                if (!center.IsClinic && !results.Offices.Any(x => x.Id == center.Id))
                {

                    var items = await _context.Offices.Select(x => new CenterResponse
                    {
                        Id = x.Id,
                        Name = x.Title,
                        Departments = x.Departments.Select(d => new Application.DTOs.Requests.Departmetns.GetDepartmentResponse
                        {
                            Title = d.Department.Title,
                            Id = d.Id,
                            Type = d.Department.DepartmentType,
                            CenterId = center.Id
                        }).ToList()
                    })
                        .Where(x => x.Id == center.Id)
                        .ToListAsync();
                    // For SuperAdminSoftware users every office department is retyped to admin
                    // after loading. This happens before AllCenters is built, so those departments
                    // never count as doctor departments for HasAccessToDoctorsSection.
                    if (HasAccessToSuperAdminSoftware)
                    {
                        foreach (var item in items)
                        {
                            item.Departments.ForEach(x => x.Type = DepartmentType.admin);
                        }
                    }
                    if (items.Count > 0)
                        results.Offices.AddRange(items);
                }



            }

            // AllCenters joins clinics and offices with UnionBy on Id, so an office whose Id
            // equals a clinic's Id is dropped and the clinic entry is kept. Clinics come first, so
            // they take precedence.
            results.AllCenters = results.Clinics.UnionBy(results.Offices, x => x.Id).ToList();

            var userTypes = user.UserTypes
                .ToList();

            // Doctors-section access is computed only when the user is not a plain doctor. A plain
            // doctor has at least one Doctor row, the Doctor type, and either exactly one user
            // type or two where the other is Patient. For plain doctors HasAccessToDoctorsSection
            // keeps its default.
            if (!(user.Doctors.Count > 0 &&
                 (user.UserTypes.Count == 1 || (user.UserTypes.Count == 2 && userTypes.Any(x => x.UserTypeId == AppUserType.Patient))) &&
                user.UserTypes.Any(x => x.UserTypeId == AppUserType.Doctor)))
                results.HasAccessToDoctorsSection = results.AllCenters.Any(x => x.Departments.Any(x => x.Type == DepartmentType.doctor));



            foreach (var userTyp in userTypes)
            {
                // ShiftTypes is the same on every pass; it is set inside the loop, so a user with
                // no types never gets it set.
                results.ShiftTypes = user.ShiftIDs;
                results.UserTypes.Add(new UserTypesDto
                {
                    Id = userTyp.UserTypeId,
                    Name = userTyp.UserTypeId.ToDisplay()
                });
                if (userTyp.UserTypeId == AppUserType.Doctor)
                {
                    userTypeKeyValues.Add(new KeyValueDto<int, decimal>
                    {
                        Key = (int)AppUserType.Doctor,
                        Value = 0
                    });


                    // Prefers the first doctor row whose status is the active marker string and
                    // falls back to the first row of any status. With no doctor rows the id is 0,
                    // so the query below matches only doctors whose MasterDoctorId is 0.
                    var doctorId = user.Doctors.Count > 0 && user.Doctors.Any(x => x.DoctorStatus == "فعال")
                   ? user.Doctors.Where(x => x.DoctorStatus == "فعال").Select(x => x.Id).FirstOrDefault()
                    : user.Doctors.Select(x => x.Id).FirstOrDefault();

                    // Doctors, Secretary and Assistant each assign results.Doctors outright, so
                    // when a user holds several of these types the one iterated last wins.
                    results.Doctors = await _context.Doctors
                   .Where(d =>
                       d.MasterDoctorId == doctorId &&
                       d.DoctorStatus == "فعال" &&
                       d.IsDeleted != true)
                   .OrderBy(d => d.Id)
                   .Select(d => new DoctorDto
                   {
                       Id = d.Id,
                       DoctorCode = d.DoctorCode,
                       FirstName = d.User.FirstName,
                       LastName = d.User.LastName,
                       ProfileImageUrl = d.User.ProfileImageUrl,
                       UserTypeId = (int)AppUserType.Doctor,
                       Title = d.Title,

                       Centers = d.Centers.Select(c => new CenterDto
                       {
                           Id = c.OfficeId ?? c.ClinicId ?? 0,
                           Type = c.OfficeId > 0 ? "Office" : "Clinic"
                       }).Distinct().ToList()
                   })
                   .ToListAsync();
                }
                else if (userTyp.UserTypeId == AppUserType.Secretary)
                {
                    userTypeKeyValues.Add(new KeyValueDto<int, decimal>
                    {
                        Key = (int)AppUserType.Secretary,
                        Value = userTyp.Percentage
                    });
                    var result = await _context.SecretaryDoctors
                        .Where(x => x.SecretaryId == user.Id)
                        .Select(x => new SecretaryDoctorDto
                        {
                            Id = x.Id,
                            Doctor = new DoctorDto
                            {
                                Id = x.Doctor.Id,
                                DoctorCode = x.Doctor.DoctorCode,
                                LastName = x.Doctor.User.LastName,
                                Title = x.Doctor.Title,
                                FirstName = x.Doctor.User.FirstName,
                                ProfileImageUrl = x.Doctor.User.ProfileImageUrl,
                                Centers = x.Doctor.Centers.Select(c => new CenterDto
                                {
                                    Id = c.OfficeId ?? c.ClinicId ?? 0,
                                    Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                }).Distinct().ToList()
                            },
                            Centers = x.Centers.Select(c => new CenterDto
                            {
                                Id = c.OfficeId ?? c.ClinicId ?? 0,
                                Type = c.OfficeId > 0 ? "Office" : "Clinic"
                            }).Distinct().ToList()
                        }).ToListAsync();
                    results.SecretaryDoctors = result;
                    results.Doctors = result.Select(x => x.Doctor).ToList();

                }
                else if (userTyp.UserTypeId == AppUserType.Assistant)
                {
                    userTypeKeyValues.Add(new KeyValueDto<int, decimal>
                    {
                        Key = (int)AppUserType.Assistant,
                        Value = userTyp.Percentage
                    });
                    var query = await _context.AssistantDoctors
                        .Where(x => x.AssistantId == user.Id)
                        .Select(x => new AssistantDoctorDto
                        {
                            Id = x.Id,
                            CanReceiveAmount = x.Assistant.AssistantDetails.FirstOrDefault()!.CanReceiveAmount,
                            CanCalculateShift = x.Assistant.AssistantDetails.FirstOrDefault()!.CanCalculateShift,
                            UserTypeId = x.Assistant.AssistantDetails.Any(d => d.CourseId != null) ? AppUserType.Assistant : AppUserType.Nurse,
                            Doctor = new DoctorDto
                            {
                                Id = x.Doctor.Id,
                                DoctorCode = x.Doctor.DoctorCode,
                                LastName = x.Doctor.User.LastName,
                                FirstName = x.Doctor.User.FirstName,
                                Title = x.Doctor.Title,
                                ProfileImageUrl = x.Doctor.User.ProfileImageUrl,
                                Centers = x.Doctor.Centers.Select(c => new CenterDto
                                {
                                    Id = c.OfficeId ?? c.ClinicId ?? 0,
                                    Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                }).Distinct().ToList()
                            },
                            Centers = x.Centers.Select(c => new CenterDto
                            {
                                Id = c.OfficeId ?? c.ClinicId ?? 0,
                                Type = c.OfficeId > 0 ? "Office" : "Clinic"
                            }).Distinct().ToList()
                        }).ToListAsync();
                    results.Doctors = query.Select(x => x.Doctor).ToList();
                    results.AssistantDoctors = query;
                }
                else if (userTyp.UserTypeId == AppUserType.Reception)
                {
                    // A reception user with no settings row gets no secretary or assistant data;
                    // continue moves on to the next user type.
                    var receptionSettings = await _context.ReceptionSetting.FirstOrDefaultAsync(x => x.UserId == user.Id);
                    if (receptionSettings is null)
                        continue;
                    // With access to all secretaries, doctors are gathered in memory from the
                    // user's own Secretary and Assistant type rows, not from the database. This
                    // step relies on those navigation collections being loaded.
                    if (receptionSettings.HasAccessToAllSecretarys)
                    {
                        var SecretaryDoctors = user.UserType.Where(x => x.UserTypeId == AppUserType.Secretary)
                          .SelectMany(x =>
                                x.SecretaryDoctors.Select(d => new SecretaryDoctorDto
                                {
                                    Id = d.Id,
                                    Doctor = new DoctorDto
                                    {
                                        Id = d.Doctor.Id,
                                        DoctorCode = d.Doctor.DoctorCode,
                                        LastName = d.Doctor.User.LastName,
                                        Title = d.Doctor.Title,
                                        FirstName = d.Doctor.User.FirstName,
                                        ProfileImageUrl = d.Doctor.User.ProfileImageUrl,
                                        Centers = d.Doctor.Centers.Select(c => new CenterDto
                                        {
                                            Id = c.OfficeId ?? c.ClinicId ?? 0,
                                            Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                        }).Distinct().ToList()
                                    },
                                    Centers = d.Centers.Select(c => new CenterDto
                                    {
                                        Id = c.OfficeId ?? c.ClinicId ?? 0,
                                        Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                    }).Distinct().ToList()
                                })
                            )
                          .ToList();
                        results.SecretaryDoctors.AddRange(SecretaryDoctors);

                        var AssistantDoctorsQuery = user.UserType.Where(x => x.UserTypeId == AppUserType.Assistant)
                          .SelectMany(x =>
                                x.AssistantDoctors.Select(d => new AssistantDoctorDto
                                {
                                    Id = d.Id,
                                    CanReceiveAmount = d.Assistant.AssistantDetails.FirstOrDefault()!.CanReceiveAmount,
                                    CanCalculateShift = d.Assistant.AssistantDetails.FirstOrDefault()!.CanCalculateShift,
                                    UserTypeId = d.Assistant.AssistantDetails.Any(x => x.CourseId != null) ? AppUserType.Assistant : AppUserType.Nurse,
                                    Doctor = new DoctorDto
                                    {
                                        Id = d.Doctor.Id,
                                        DoctorCode = d.Doctor.DoctorCode,
                                        LastName = d.Doctor.User.LastName,
                                        Title = d.Doctor.Title,
                                        FirstName = d.Doctor.User.FirstName,
                                        ProfileImageUrl = d.Doctor.User.ProfileImageUrl,
                                        Centers = d.Doctor.Centers.Select(c => new CenterDto
                                        {
                                            Id = c.OfficeId ?? c.ClinicId ?? 0,
                                            Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                        }).Distinct().ToList()
                                    },
                                    Centers = d.Centers.Select(c => new CenterDto
                                    {
                                        Id = c.OfficeId ?? c.ClinicId ?? 0,
                                        Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                    }).Distinct().ToList()
                                })
                            )
                          .ToList();
                        results.AssistantDoctors.AddRange(AssistantDoctorsQuery);
                        // The continue skips the per-secretary lookup below, so the two ways of
                        // filling SecretaryDoctors never both run.
                        continue;
                    }
                    // Without the all-secretaries flag, only secretary-doctor links assigned to
                    // this reception through ReceptionSecretaries are returned. The doctor's own
                    // centers are not filled in this projection.
                    var query = (from rs in _context.ReceptionSecretaries
                                 join rd in _context.SecretaryDoctors on rs.SecretaryDoctorId equals rd.Id
                                 where rs.ReceptionId == user.Id
                                 select new SecretaryDoctorDto
                                 {
                                     Id = rd.Id,
                                     Doctor = new DoctorDto
                                     {
                                         Id = rd.Doctor.Id,
                                         DoctorCode = rd.Doctor.DoctorCode,
                                         LastName = rd.Doctor.User.LastName,
                                         Title = rd.Doctor.Title,
                                         FirstName = rd.Doctor.User.FirstName,
                                         ProfileImageUrl = rd.Doctor.User.ProfileImageUrl,
                                     },
                                     Centers = rd.Centers.Select(c => new CenterDto
                                     {
                                         Id = c.OfficeId ?? c.ClinicId ?? 0,
                                         Type = c.OfficeId > 0 ? "Office" : "Clinic"
                                     }).ToList()
                                 }).ToList();
                    results.SecretaryDoctors.AddRange(query);

                }
                else if (userTyp.UserTypeId == AppUserType.AssistantSupervisor)
                {

                    // Nurse ids include every assistant under this supervisor, with or without a
                    // course. Assistant ids are the subset that has a CourseId, so the two lists
                    // can overlap.
                    var nurseIds = await _context.AssistantDetails
                        .Where(x => x.AssistantSupervisorId == user.Id)
                        .Select(x => x.AssistantId)
                        .Distinct()
                        .ToListAsync();

                    var asistantrIds = await _context.AssistantDetails
                        .Where(x => x.AssistantSupervisorId == user.Id && x.CourseId != null)
                        .Select(x => x.AssistantId)
                        .Distinct()
                        .ToListAsync();
                    results.AssistantSupervisorAssistantIds = asistantrIds;
                    results.AssistantSupervisorNurseIds = nurseIds;
                }
            }

            var isSuperAdmin = user.UserTypes.Any(x => x.UserTypeId == AppUserType.SuperAdminSoftware);

            // SuperAdminSoftware users receive every defined permission; everyone else receives
            // only those linked through user.Permissions. Either way the results are de-duplicated
            // per user type and claim, keeping the first of each pair.
            var permissionQuery = (isSuperAdmin ? await _context.UserPermissions
                .AsNoTracking()
                .Select(p => new PermissionResponse
                {
                    UserTypeId = p.UserTypeId,
                    Description = p.Description,
                    ClaimValue = p.ClaimValue,
                    IsAllowed = true
                }).ToListAsync()

            : await _context.UserPermissions
                .AsNoTracking()
                .Where(p => user.Permissions.Select(x => x.UserPermissionId).Contains(p.Id))
                .Select(p => new PermissionResponse
                {
                    UserTypeId = p.UserTypeId,
                    Description = p.Description,
                    ClaimValue = p.ClaimValue,
                    IsAllowed = true
                }).ToListAsync())
                .GroupBy(x => new { x.UserTypeId, x.ClaimValue })
                .Select(g => g.First())
                .ToList();

            // Permissions are grouped by user type, giving one entry per type whose value lists
            // that type's permissions.
            foreach (var group in permissionQuery.GroupBy(x => x.UserTypeId))
            {
                results.Permissions.Add(new KeyValueDto<int, List<PermissionResponse>>
                {
                    Key = (int)group.Key,
                    Value = group.ToList()
                });
            }
            results.Avatar = user.Avatar;
            results.ProfileImageUrl = user.ProfileImageUrl;
            results.Percentages = userTypeKeyValues;
            return results;
        }
        /// <summary>
        /// Only UserTypes is included, and the query runs without tracking. Doctors, Permissions
        /// and the per-type collections reach the overload as whatever the entity holds without
        /// being loaded here.
        /// </summary>
        public async Task<UserInfoForLoginResponse> GetUserInfoForLoginAsync(int userId)
        {
            var user = await _context.Users
                .Include(x => x.UserTypes)
                .AsNoTracking()
                .FirstOrDefaultAsync(x => x.Id == userId);

            // An unknown id throws rather than returning an empty login response.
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
