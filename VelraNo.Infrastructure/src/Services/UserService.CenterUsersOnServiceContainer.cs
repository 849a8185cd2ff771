/*
 * Lists the people linked to the current center for a paged view, and creates ten-digit national
 * codes that no stored user holds. The listing runs one filtered query for doctor rows and one for
 * user rows, loads both, and joins them in memory. Each row is then mapped to a response with its
 * user types and clinics, and the combined list is paged. Both methods read through the injected
 * service container.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Constants.Messages;
using VelraNo.Application.Constants.WebApiConfig;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.GlobalySharedPart;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Responses.Clinic;
using VelraNo.Application.DTOs.Responses.Department;
using VelraNo.Application.DTOs.Responses.Exception;
using VelraNo.Application.DTOs.Responses.OfficialAdmission.OfficialAdmissionHeader;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using Scrutor;
using System.Linq.Expressions;
using System.Security.Claims;
using BrideDor.Mapper.AutoMapper;
using AppUserType = VelraNo.Shared.AppEnums.AppUserType;
using LinqExpression = VelraNo.Services.Helpers.LinqExpressionHelper.LinqExpression;

namespace VelraNo.Infrastructure.Services
{
    public partial class UserService(IserviceDependencyContainer service) : IUserService, IScopedDependency
    {
        /// <summary>
        /// Supplies the repositories, the current center info and the user type lookup that both
        /// methods use.
        /// </summary>
        private readonly IserviceDependencyContainer _service = service;

        /// <summary>
        /// Returns a page of the center's doctors followed by its users. Paging happens only after
        /// both lists are fully loaded, so the request's page settings act on the in-memory union
        /// and not in SQL.
        /// </summary>
        public async Task<PagedList<GetCenterUserDetailsResponse>> GetCenterUsersDetailPagedAsync(GetCenterUsersDetailPagedParamsRequestDto request, CancellationToken cancellationToken)
        {
            // The center id from here limits the doctor and user rows and their department and
            // exec center lookups.
            var centerInfo = await _service.GetCenterInfoForServiceAsync();

            // Doctor rows of the center whose IsDebugged is not true, so null counts as not
            // debugged. The doctor set is empty whenever UserTypeIds is non-empty and lacks
            // Doctor. For the department and exec center filters a row with no value passes: for
            // example, ExecDepartmentIds [5] keeps doctors in department 5 and doctors with no
            // department. The text filter is a substring match on FullName.
            var a = _service.Repository.DoctorRepository.GetAsQueryable()
               .Include(x => x.User)
               .Where(x => x.Hospital_Id == centerInfo.CenterId &&
                x.IsDebugged != true &&
                (request.UserTypeIds.Any() == false || request.UserTypeIds.Contains(AppUserType.Doctor))
                && (string.IsNullOrEmpty(request.Text) || x.FullName.Contains(request.Text))
                && (request.ExecDepartmentIds.Count == 0 || (!x.DepartmentId.HasValue || request.ExecDepartmentIds.Contains(x.DepartmentId.Value)))
                && (request.ExecCenterIds.Count == 0 || (!x.ExecCenter.HasValue || request.ExecCenterIds.Contains(x.ExecCenter.Value))))
               .Select(x => new { Doctor = x, IsNurse = false });

            // Unlike the doctor query, this one has no user type condition; users are limited to
            // those linked to the current center. A user
            // counts as a nurse if the last user type, or any assigned user type, is one of the
            // five nursing roles.
            var b = _service.Repository.UserRepositories.GetAsQueryable()
                 .Include(x => x.LastUserTypeNavigation).Include(x => x.UserUserTypes)
                 .Where(x => x.UserHospitals!.Any(h => h.HospitalId == centerInfo.CenterId)
                 && (request.ExecDepartmentIds.Count == 0 || (!x.DepartmentId.HasValue || request.ExecDepartmentIds.Contains(x.DepartmentId.Value)))
                 && (string.IsNullOrEmpty(request.Text) || x.FullName.Contains(request.Text))
                 && (request.ExecCenterIds.Count == 0 || (!x.ExecCenter.HasValue || request.ExecCenterIds.Contains(x.ExecCenter.Value))))
                .Select(x => new
                {
                    User = x,
                    IsNurse = x.LastUserType == (int)AppUserType.Nurse
                    || x.LastUserType == (int)AppUserType.DeliveryNurse
                    || x.LastUserType == (int)AppUserType.NurseAssistant
                    || x.LastUserType == (int)AppUserType.AnesthesiologyNurseAssistant
                    || x.LastUserType == (int)AppUserType.AnesthesiologyNurse

                   || x.UserUserTypes.Any(y => y.UserType == (int)AppUserType.Nurse)
                   || x.UserUserTypes.Any(y => y.UserType == (int)AppUserType.DeliveryNurse)
                   || x.UserUserTypes.Any(y => y.UserType == (int)AppUserType.NurseAssistant)
                   || x.UserUserTypes.Any(y => y.UserType == (int)AppUserType.AnesthesiologyNurseAssistant)
                   || x.UserUserTypes.Any(y => y.UserType == (int)AppUserType.AnesthesiologyNurse)
                });

            // Both queries execute here and later steps work on these lists. The exception is the
            // per-clinic Departments and ExecCenterId lookups below, which reuse queries a and b
            // and go to the database again for each clinic entry.
            var drList = await a.ToListAsync(cancellationToken);
            var userList = await b.ToListAsync(cancellationToken);

            // IsUserOrDoctor records the source, 1 for a doctor and 2 for a user, so the mapping
            // below knows which query to reuse. Doctor rows always carry IsNurse false, so they
            // always get the Doctor and ClinicAdmin types. A user's types are its assigned types
            // plus its last type, with duplicates removed: assigned [Nurse] with last type Nurse
            // gives [Nurse]. IsActive is set to true for every row.
            var result = await drList.Select(x => new
            {
                IsUserOrDoctor = 1,
                UserId = x.Doctor.User!.Id,
                x.Doctor.User!.LastUserType,
                x.Doctor.User!.FirstName,
                x.Doctor.User!.LastName,
                x.Doctor.User!.UserName,
                x.Doctor.FullName,
                x.Doctor.User!.DepartmentName,
                x.Doctor.User!.ExecCenterName,
                x.IsNurse,
                UserTypes = x.IsNurse
                ? _service.SystemCommands.GetUserTypesByUserRoleIds(new[] { AppUserType.Nurse, AppUserType.AnesthesiologyNurse, AppUserType.AnesthesiologyNurseAssistant, AppUserType.DeliveryNurse, AppUserType.NurseAssistant })
                : _service.SystemCommands.GetUserTypesByUserRoleIds(new[] { AppUserType.Doctor, AppUserType.ClinicAdmin }),
                Clinics = x.Doctor.DoctorWorkPlaces!.Select(c => new { ClinicId = c.Hospital_Id, ClinicName = c.Hospital!.FullPersianName })
            })
            .Union(
            userList.Select(x => new
            {
                IsUserOrDoctor = 2,
                UserId = x.User.Id,
                x.User.LastUserType,
                x.User.FirstName,
                x.User.LastName,
                x.User.UserName,
                x.User.FullName,
                x.User.DepartmentName,
                x.User.ExecCenterName,
                x.IsNurse,
                UserTypes = _service.SystemCommands.GetUserTypesByUserRoleIds(x.User.UserUserTypes!.Select(x => (AppUserType)x.UserType!.Value)
                .Concat(x.User.LastUserType.HasValue ? new[] { (AppUserType)x.User.LastUserType! }
                : Array.Empty<AppUserType>()).Distinct()),
                Clinics = x.User.UserHospitals!.Select(c => new { ClinicId = c.HospitalId!.Value, ClinicName = c.Hospital!.FullPersianName })
            })
            )
            .Select(x => new GetCenterUserDetailsResponse
            {
                FirstName = x.FirstName,
                LastName = x.LastName,
                IsActive = true,
                UserName = x.UserName,
                FullName = x.FullName,
                DepartmentName = x.DepartmentName,
                ExecCenterName = x.ExecCenterName,
                IsNurse = x.IsNurse,
                UserId = x.UserId,
                UserTypes = x.UserTypes,
                Clinics = x.Clinics.Select(c => new GetCenterUserGeneralResponse
                {
                    ClinicId = c.ClinicId,
                    ClinicName = c.ClinicName,
                    Departments = x.IsUserOrDoctor == 1
                    ? a.Where(x => x.Doctor.Hospital_Id == centerInfo.CenterId).Where(y => y.Doctor.User!.Id == x.UserId).Select(w => new KeyValuePair<int, string?>(w.Doctor.DepartmentId!.Value, w.Doctor.User!.DepartmentName)).ToList()
                    : b.Where(y => y.User.Id == x.UserId).Select(w => new KeyValuePair<int, string?>(w.User.DepartmentId!.Value, w.User.DepartmentName)).ToList(),
                    ExecCenterId = x.IsUserOrDoctor == 1
                    ? a.Where(x => x.Doctor.Hospital_Id == centerInfo.CenterId).Where(y => y.Doctor.User!.Id == x.UserId).Select(w => new KeyValuePair<int?, string?>(w.Doctor.ExecCenter, w.Doctor.User!.ExecCenterName)).ToList()
                    : b.Where(y => y.User.Id == x.UserId).Select(w => new KeyValuePair<int?, string?>(w.User.ExecCenter, w.User.ExecCenterName)).ToList()
                }).ToList()
            }).AsQueryable().ToPagedListAsync(request, cancellationToken);


            return result;
        }

        /// <summary>
        /// Returns a national code that no stored user has, and stops trying after 1000 candidates.
        /// </summary>
        public async ValueTask<string> GenerateNationalCodeAsync()
        {
            var nationalCode = string.Empty;
            var loopCount = 0;
            var rnd = new Random();

            // The loop ends when a candidate is unused or once the 1000th candidate has been
            // checked. In the second case that last candidate is returned even if a user already
            // holds it.
            do
            {
                // Random.Next excludes its upper bound, so the number runs from 111111 to 999998.
                // For example, 123456 gives "0000123456", so every code is ten characters long.
                nationalCode = $"0000{rnd.Next(111111, 999999)}";

                loopCount++;
            } while (await _service.Repository.UserRepositories.AnyAsync(x => x.NationalCode == nationalCode) && loopCount < 1000);

            return nationalCode;
        }
    }
}
