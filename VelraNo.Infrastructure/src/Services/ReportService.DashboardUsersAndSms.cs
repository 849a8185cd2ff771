/*
 * Builds the admin dashboard figures for the current clinic and office: the SMS credit balance and
 * a summary of user counts. Doctor, assistant and secretary links for the center are loaded
 * separately and merged into one list. That list is deduplicated by user id and used to count
 * users with login access. The licensed user limit and the active-user count come from the two
 * license services rather than from that list.
 */
using AutoMapper;
using DNTCommon.Web.Core;
using DNTPersianUtils.Core;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;

using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Requests.SmsApi;
using VelraNo.Application.Extensions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    #region Dashboard Admin Real Time

    /// <summary>
    /// Returns the SMS balance plus a user summary holding the licensed limit, the active count and
    /// the login-access count.
    /// </summary>
    public async Task<GetDashboardAdminStatsDto> GetDashboardAdminStatsAsync(
        GetDashboardAdminSmsCreditRequestDto request,
        CancellationToken cancellationToken)
    {

        // The clinic and office ids read here scope every query and service call below.
        var centerInfo = _centerService.GetCenterId();

        // The SMS report task is awaited on the next line, so it finishes before any database
        // query starts.
        var getSmsReportForMessage = _smsService.GetSmsReportAsync(new GetSmsApiTokenDto
        {
            ClinicId = centerInfo.ClinicId,
            OfficeId = centerInfo.OfficeId
        });

        var getSmsReportResponse = await getSmsReportForMessage;

        // Rows are filtered only by clinic and office, so soft-deleted links are loaded too; their
        // IsDelete flag is passed on to the mapping.
        var doctors = await _context.DoctorDepartments
           .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
           .Include(x => x.Doctor.User)
           .Select(x => new { x.Doctor, x.IsDelete })
           .AsNoTracking()
           .ToListAsync();

        var assistants = await _context.AssistantDepartments
            .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
            .Include(x => x.Assistant)
            .Include(x => x.Assistant.UserDetail)
            .Include(x => x.Assistant.AssistantDetails)
            .Select(x => new { x.Assistant, x.IsDelete })
            .AsNoTracking()
            .ToListAsync();

        var secretaries = await _context.SecretaryDepartments
             .Where(x => x.Department.ClinicId == centerInfo.ClinicId && x.Department.OfficeId == centerInfo.OfficeId)
             .Include(x => x.Secretary)
             .Include(x => x.Secretary.UserDetail)
             .Select(x => new { x.Secretary, x.IsDelete })
             .AsNoTracking()
             .ToListAsync();


        var mergedUsers = new List<UsersWithLoginAccessDto>();


        mergedUsers.AddRange(doctors.Select(u => MapToCenterUserDetails(u.Doctor.User, u.IsDelete, u.Doctor.WithoutLogin)));


        // The delete flag is forwarded only when the assistant has a UserDetail, otherwise false.
        // The login flag comes from the first AssistantDetails entry's WithoutLogin, or true when
        // there is none.
        mergedUsers.AddRange(assistants.Select(u => MapToCenterUserDetails(
            u.Assistant,
            u.Assistant.UserDetail != null ? u.IsDelete : false,
            u.Assistant.AssistantDetails != null && u.Assistant.AssistantDetails.FirstOrDefault() != null 
                ? u.Assistant.AssistantDetails.FirstOrDefault()!.WithoutLogin : true
        )));


        // Secretaries always pass true as the login flag.
        mergedUsers.AddRange(secretaries.Select(u => MapToCenterUserDetails(
            u.Secretary,
            u.Secretary.UserDetail != null ? u.IsDelete : false,
            true
        )));

        // DistinctBy keeps the first entry for each id, so a user who is both doctor and assistant
        // keeps the doctor mapping, because doctors were added first.
        var allCenterUsers = mergedUsers.DistinctBy(x => x.UserId).ToList();
        allCenterUsers = allCenterUsers.OrderBy(x => x.UserId).ToList();
        var allCenterUsersCount = allCenterUsers.Count;

        var (result, resultLicense) = await _velraNoLicenseService.CheckLicenseAsync(centerInfo, true);


        var getLoginUsersInfo = new GetDashboardAdminUserDto()
        {
            LicenseUsers = resultLicense.NumberOfUsers,
        };
        var getActiveUserCount = await _licenseService.GetCenterUserActiveCountAsync(centerInfo.ClinicId, centerInfo.OfficeId);
        getLoginUsersInfo.ActiveUsers = getActiveUserCount;
        // Counted on the deduplicated list, so a user linked in three roles counts once.
        getLoginUsersInfo.UsersWithLoginAccess = allCenterUsers.Count(x => x.WithLoginAccess);


        var stats = new GetDashboardAdminStatsDto
        {
            SmsCredit = getSmsReportResponse.Balance,
            User = getLoginUsersInfo
        };

        return stats;
    }


    #endregion

}
