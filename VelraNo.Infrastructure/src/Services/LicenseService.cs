/*
 * Enforces license limits for one center, which is a clinic when clinicId is non-null and
 * otherwise an office. The count methods query the department, secretary, doctor, assistant and
 * employee link tables and merge the returned ids into a HashSet, so an id seen in several lists
 * is counted once. CenterCanAddUserAsync fetches the limits from IVelraNoLicenseService, runs four
 * of the counts and throws BadRequestException at the first limit exceeded. The other entry points
 * check caller access or center existence against the same scoped ApplicationDbContext.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.License;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.License;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services
{
    public class LicenseService : ILicenseService, IScopedDependency
    {
        /// <summary>
        /// Shared by all queries here and by the SaveChangesAsync call, so every method sees the
        /// same tracked entities within one scope.
        /// </summary>
        private readonly ApplicationDbContext _context;
        private readonly IHttpContextAccessor _httpContextAccessor;
        private readonly ICenterService _centerService;
        private readonly IVelraNoLicenseService _velraNoLicenseService;


        public LicenseService(ApplicationDbContext context,
             IHttpContextAccessor httpContextAccessor,
            IVelraNoLicenseService velraNoLicenseService,
            ICenterService centerService)
        {
            _context = context;
            _httpContextAccessor = httpContextAccessor;
            _velraNoLicenseService = velraNoLicenseService;
            _centerService = centerService;
        }



        /// <summary>
        /// Only users holding the Accountant user type pass; the center is then checked for
        /// existence, by ClinicId when it is set and otherwise by OfficeId, and any failure throws
        /// BadRequestException before SaveChangesAsync runs.
        /// </summary>
        public async Task UpdateNumberOfCenterSystemUsersAsync(UpdateCenterNumberOfUsersDto updateCenterNumberOfUsers)
        {
            Ensure.ArgumentNotNull(updateCenterNumberOfUsers, nameof(updateCenterNumberOfUsers));
            // Reads the caller's id from the current request's identity, so this method depends on
            // running inside an HTTP request.
            var userId = _httpContextAccessor.HttpContext.User.Identity.GetUserId();
            if (!await _context.UserType.AnyAsync(x => x.UserId == userId && x.UserTypeId == AppUserType.Accountant))
            {
                throw new BadRequestException("دسترسی به این بخش برای شما مقدور نمی باشد");
            }

            // ClinicId takes precedence, so when both ids are set OfficeId is ignored.
            if (updateCenterNumberOfUsers.ClinicId != null)
            {
                var clinic = await _context.Clinics.FindAsync(updateCenterNumberOfUsers.ClinicId);
                if (clinic == null)
                {
                    throw new BadRequestException("اطلاعات کلینیک یافت نشد");
                }
            }
            else
            {
                var office = await _context.Offices.FindAsync(updateCenterNumberOfUsers.OfficeId);
                if (office == null)
                {
                    throw new BadRequestException("اطلاعات مطب یافت نشد");
                }
            }

            await _context.SaveChangesAsync();
        }


        /// <summary>
        /// Counts distinct active login users of the center: non-deleted secretaries, doctors with
        /// WithoutLogin false, assistants and employees. For example secretary ids {3, 7} and
        /// doctor user ids {7, 9} produce the set {3, 7, 9}, giving 3.
        /// </summary>
        public async Task<int> GetCenterUserActiveCountAsync(int? clinicId, int? officeId)
        {
            HashSet<int> userIds = [];

            var secretaryIds = await _context.SecretaryDepartments.Where(x => !x.IsDelete &&
                                             (clinicId != null ? x.Department.ClinicId == clinicId
                                             : x.Department.OfficeId == officeId)).Select(x => x.SecretaryId).ToListAsync();
            userIds.UnionWith(secretaryIds);
            var doctorIds = await _context.DoctorDepartments.Where(x => !x.IsDelete && x.Doctor.WithoutLogin == false &&
                                                            (clinicId != null ? x.Department.ClinicId == clinicId
                                                            : x.Department.OfficeId == officeId)).Select(x => x.Doctor.UserId).ToListAsync();
            userIds.UnionWith(doctorIds);
            // An assistant is left out when any of its detail rows matches this exact clinicId and
            // officeId pair with WithoutLogin true; those assistants are counted by
            // GetCenterWithoutLoginUserActiveCountAsync instead.
            var assistantIds = await _context.AssistantDepartments.Where(x => !x.IsDelete &&
                                                          x.Assistant.AssistantDetails.Any(d => d.ClinicId == clinicId && d.OfficeId == officeId && d.WithoutLogin == true) == false &&
                                                          (clinicId != null ? x.Department.ClinicId == clinicId
                                                          : x.Department.OfficeId == officeId)).Select(x => x.AssistantId).Distinct().ToListAsync();
            userIds.UnionWith(assistantIds);
            var employeeIds = await _context.EmployeeCenters.Where(x => !x.IsDelete &&
                                                           (clinicId != null ? x.ClinicId == clinicId
                                                           : x.OfficeId == officeId)).Select(x => x.EmployeeId).Distinct().ToListAsync();
            userIds.UnionWith(employeeIds);

            return userIds.Count;
        }

        /// <summary>
        /// Mirror of GetCenterUserActiveCountAsync for users without login: doctors with
        /// WithoutLogin true and assistants with a matching WithoutLogin detail row. Secretaries
        /// and employees are not counted here.
        /// </summary>
        public async Task<int> GetCenterWithoutLoginUserActiveCountAsync(int? clinicId, int? officeId)
        {
            HashSet<int> userIds = [];

            var doctorIds = await _context.DoctorDepartments.Where(x => !x.IsDelete &&
                                                            x.Doctor.WithoutLogin == true &&
                                                            (clinicId != null ? x.Department.ClinicId == clinicId
                                                            : x.Department.OfficeId == officeId)).Select(x => x.Doctor.UserId).ToListAsync();
            userIds.UnionWith(doctorIds);
            var assistantIds = await _context.AssistantDepartments.Where(x => !x.IsDelete &&
                                                          x.Assistant.AssistantDetails.Any(d => d.ClinicId == clinicId && d.OfficeId == officeId && d.WithoutLogin == true) &&
                                                          (clinicId != null ? x.Department.ClinicId == clinicId
                                                          : x.Department.OfficeId == officeId)).Select(x => x.AssistantId).Distinct().ToListAsync();

            userIds.UnionWith(assistantIds);

            return userIds.Count;
        }

        /// <summary>
        /// Unlike the active counts, it applies no IsDelete filter and includes doctors regardless
        /// of WithoutLogin, so deleted links are counted too.
        /// </summary>
        public async Task<int> GetCenterUserCountAsync(int? clinicId, int? officeId)
        {
            HashSet<int> userIds = [];

            var secretaryIds = await _context.SecretaryDepartments.Where(x => clinicId != null ? x.Department.ClinicId == clinicId
                                             : x.Department.OfficeId == officeId).Select(x => x.SecretaryId).ToListAsync();
            userIds.UnionWith(secretaryIds);
            var doctorIds = await _context.DoctorDepartments.Where(x => clinicId != null ? x.Department.ClinicId == clinicId
                                                            : x.Department.OfficeId == officeId).Select(x => x.Doctor.UserId).ToListAsync();
            userIds.UnionWith(doctorIds);
            // Here the exclusion ignores the WithoutLogin flag: any detail row for the clinicId
            // and officeId pair removes the assistant from the count.
            var assistantIds = await _context.AssistantDepartments.Where(x => x.Assistant.AssistantDetails.Any(d => d.ClinicId == clinicId && d.OfficeId == officeId) == false &&
                                                          (clinicId != null ? x.Department.ClinicId == clinicId
                                                          : x.Department.OfficeId == officeId)).Select(x => x.AssistantId).Distinct().ToListAsync();
            userIds.UnionWith(assistantIds);
            var employeeIds = await _context.EmployeeCenters.Where(x => clinicId != null ? x.ClinicId == clinicId
                                                           : x.OfficeId == officeId).Select(x => x.EmployeeId).Distinct().ToListAsync();
            userIds.UnionWith(employeeIds);

            return userIds.Count;
        }

        /// <summary>
        /// Counts distinct user ids of non-deleted doctor links whose doctor has WithoutLogin
        /// false. The HashSet removes duplicates when the same doctor is linked to several
        /// departments of the center.
        /// </summary>
        public async Task<int> GetCenterDoctorCountAsync(int? clinicId, int? officeId)
        {
            HashSet<int> userIds = [];

            var doctorIds = await _context.DoctorDepartments.Where(
                                        x => !x.IsDelete && x.Doctor.WithoutLogin == false && (clinicId != null ? x.Department.ClinicId == clinicId
                                                            : x.Department.OfficeId == officeId)).Select(x => x.Doctor.UserId).ToListAsync();
            userIds.UnionWith(doctorIds);

            return userIds.Count;
        }
        /// <summary>
        /// Counts non-deleted departments of the center; the ids are loaded into a list and counted
        /// in memory.
        /// </summary>
        public async Task<int> GetCenterDepartmentCountAsync(int? clinicId, int? officeId)
        {
            var departmentIds = await _context.Departments.Where(x => !x.IsDelete && (clinicId != null ? x.ClinicId == clinicId
                                                         : x.OfficeId == officeId)).Select(x => x.Id).ToListAsync();
            return departmentIds.Count;
        }
        /// <summary>
        /// All four counts are computed before any comparison, and the checks run in the order
        /// users, doctors, departments, then without-login users. Comparisons are strict, so a
        /// count equal to its limit passes: with NumberOfUsers 5, a count of 5 passes and 6 throws.
        /// </summary>
        public async Task CenterCanAddUserAsync(BaseCenterDto centerInfo, bool isDoctorPage = false)
        {
            // The limits are read from the licenseInfo member of the result of the license check.
            var licenseInfo = await _velraNoLicenseService.CheckLicenseAsync(centerInfo, true);
            var maxUserAllowed = licenseInfo.licenseInfo.NumberOfUsers;
            var maxDoctorAllowed = licenseInfo.licenseInfo.NumberOfDoctors;
            var maxUsersWithoutloginAllowed = licenseInfo.licenseInfo.NumberOfUsersWithoutlogin;
            var maxDepartmentAllowed = licenseInfo.licenseInfo.DepartmentCount;

            var centerName = await _centerService.GetCenterName(centerInfo);
            var count = await GetCenterUserActiveCountAsync(centerInfo.ClinicId, centerInfo.OfficeId);
            var withoutLoginUserCount = await GetCenterWithoutLoginUserActiveCountAsync(centerInfo.ClinicId, centerInfo.OfficeId);
            var doctorCount = await GetCenterDoctorCountAsync(centerInfo.ClinicId, centerInfo.OfficeId);
            var departmentCount = await GetCenterDepartmentCountAsync(centerInfo.ClinicId, centerInfo.OfficeId);
            if (count > maxUserAllowed)
            {
                throw new BadRequestException($"مرکز [{centerName}] به حد مجاز افزودن کاربر سیستم رسیده است برای افزودن کاربران بیشتر لایسنس خود را ارتقا دهید");
            }
            // The doctor limit is enforced only when isDoctorPage is true; by default an excess of
            // doctors does not throw.
            if (doctorCount > maxDoctorAllowed && isDoctorPage)
            {
                throw new BadRequestException($"مرکز [{centerName}] به حد مجاز افزودن پزشک سیستم رسیده است برای افزودن کاربران بیشتر لایسنس خود را ارتقا دهید");
            }
            if (departmentCount > maxDepartmentAllowed)
            {
                throw new BadRequestException($"مرکز [{centerName}] به حد مجاز افزودن بخش در  سیستم رسیده است برای افزودن بخش های  بیشتر لایسنس خود را ارتقا دهید");

            }
            if (withoutLoginUserCount > maxUsersWithoutloginAllowed)
            {
                throw new BadRequestException($"مرکز [{centerName}] به حد مجاز افزودن کاربران بدون لاگین در  سیستم رسیده است برای افزودن کاربران  بیشتر لایسنس خود را ارتقا دهید");

            }
        }


        /// <summary>
        /// Only confirms that the clinic, or the office when clinicId is null, exists, throwing
        /// BadRequestException when it is not found; nothing is returned or changed.
        /// </summary>
        public async Task CheckAccountStatusAsync(int? clinicId, int? officeId)
        {
            if (clinicId != null)
            {
                var clinic = await _context.Clinics.FindAsync(clinicId);
                if (clinic == null)
                {
                    throw new BadRequestException("اطلاعات کلینیک یافت نشد");
                }
            }
            else
            {
                var office = await _context.Offices.FindAsync(officeId);
                if (office == null)
                {
                    throw new BadRequestException("اطلاعات کلینیک یافت نشد");
                }
            }

        }
    }
}
