/*
 * Builds three report results: insurance totals for receptions, the current center's users with
 * their roles, and per-doctor reception summaries. The insurance report groups and sums in the
 * database over the reception query built from the request. The user and doctor reports take their
 * center scope from _centerService. The doctor report loads the filtered receptions first, then
 * groups and counts them in memory.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using OfficeOpenXml;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Domain;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using System.Drawing;
using System.Linq.Expressions;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{

    public async Task<InsuranceReportsListResponseDto> GetInsuranceReceptionSummaryReport(GetReceptionReportParams request)
    {

        // Grouping on both InsuranceId and name keeps two insurances that share a name in separate
        // rows. A missing name becomes an empty string. The four sums are computed in the database
        // query, not in memory.
        var list = await GetReceptionReportsQuery(request)
                  .GroupBy(x => new { x.InsuranceId, InsuranceName = x.Insurance!.Name })
                  .Select(g => new InsuranceReportsResponseDto(g.Key.InsuranceName ?? string.Empty,
                                                               TotalInsurance: g.Sum(x => x.InsuranceShare),
                                                               TotalPatient: g.Sum(x => x.PatientShare),
                                                               TotalCost: g.Sum(x => x.ServicesCost),
                                                               TotalUsedMaterial: g.Sum(x => x.UsedMaterialCost)))
                  .ToListAsync();


        return new InsuranceReportsListResponseDto(list);
    }

    public async Task<IList<GetUserReportResponse>> GetUserReport(GetUserReportParam request)
    {
        // The center's user ids are loaded into an array first, so the Users query can filter with
        // Contains on a local collection.
        var userIds = await _centerService.GetCenterUsers().ToArrayAsync();
        var center = _centerService.GetCenterId();

        // A user with no role row for both the current ClinicId and OfficeId gets RoleId's default
        // value. If several rows match, the first one is taken.
        return await _context.Users
                              .AsNoTracking()
                              .Where(x => userIds.Contains(x.Id))
                              .Select(x => new GetUserReportResponse
                              {
                                  Id = x.Id,
                                  Fullname = x.FirstName + " " + x.LastName,
                                  NationCode = x.NationalCode,
                                  Username = x.UserName,
                                  RoleId = x.UserRoles.Where(x => x.ClinicId == center.ClinicId && x.OfficeId == center.OfficeId).Select(x => x.RoleId).FirstOrDefault(),
                              })
                              .ToListAsync();
    }

    public async Task<DoctorReceptionSummaryReportResponse> GetDoctorReceptionSummaryReport(GetDoctorReportParams request)
    {
        // Receptions without a doctor are excluded. The DoctorId and IsDelete filters apply only
        // when those values are set, and DoctorIds applies only when it is non-empty. AsSplitQuery
        // loads each included collection in its own query instead of one joined result.
        var list = await _context.Receptions.Include(x => x.Doctor.User)
                                             .Include(x => x.ReceptionPayments)
                                             .Include(x => x.DoneServices)
                                             .Include(x => x.Insurance)
                                             .FilterCenter(_centerService.GetCenterId())
                                             .AsNoTracking()
                                             .AsSplitQuery()
                                             .Where(x => x.DoctorId != null)
                                             .FilterByDateTime(request, e => e.ReceptionDate)
                                             .WhereIfNotNull(request.DoctorId, x => x.DoctorId == request.DoctorId).WhereIfNotNull(request.IsDelete, x => x.IsDelete == request.IsDelete)
                                             .WhereIf(request.DoctorIds?.Any() == true, x => x.DoctorId != null && request.DoctorIds.Contains(x.DoctorId.Value))
                                             .ToListAsync();


        var res = new DoctorReceptionSummaryReportResponse();
        // The key includes DoctorId, so two doctors with the same name stay separate. A missing
        // user name yields blank parts in DoctorFullName.
        foreach (var r in list.GroupBy(x => new { x.Doctor?.User?.FirstName, x.Doctor?.User?.LastName, x.DoctorId }))
        {

            res.Data.Add(new GetDoctorReportListResponse
            {

                DoctorFullName = $"{r.Key.FirstName} {r.Key.LastName}",
                ReceptionPayments = r.Sum(x => x.Paid),
                CenterDiscount = r.Sum(x => x.CenterDiscount),
                DoctorDiscount = r.Sum(x => x.DoctorDiscount),
                ServiceDiscount = r.Sum(x => x.ServiceDiscount),
                WithoutInsuranceCount = r.Count(x => x.InsuranceId.GetValueOrDefault() == AppConstants.NoInsuranceId),
                WithInsuranceCount = r.Count(x => x.InsuranceId.GetValueOrDefault() is not AppConstants.NoInsuranceId),
                ReceptionCount = r.Count(),
                TotalPatientCount = r.DistinctBy(x => x.PatientId).Count(),
            });
        }

        return res;

    }
}
