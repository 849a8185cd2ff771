/*
 * Builds a per-doctor summary of receptions for the current user's center. Receptions are filtered
 * in the database by center, date window and optional request filters, then loaded into memory.
 * They are grouped by the reception's own doctor, and each group's payments, discounts, counts and
 * fee totals go into the response.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService : IReportService, IScopedDependency
    {
        public async Task<DoctorReceptionSummaryReportResponse> GetDoctorReceptionSummaryReport(GetDoctorWorkSummaryReportParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerDto = _currentUserProvider.GetCenterId();

            // Doctor.User is loaded for the display name, and DoneServices with DoneServiceUsers
            // for the fee totals. AsSplitQuery fetches these collections in separate SQL queries.
            // Only receptions with at least one done-service user that has a doctor are kept.
            var queryResult = _uow.Receptions
                .Include(x => x.ReceptionPayments)
                .Include(x => x.Doctor)
                    .ThenInclude(x => x.User)
                .Include(x => x.DoneServices)
                    .ThenInclude(x => x.DoneServiceUsers)
                .FilterCenter(centerDto).FilterByDateTime(request, s => s.ReceptionDate)
                .Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId != null)))
                .AsNoTracking()
                .AsSplitQuery();

            // A null or empty DoctorIds list skips this filter. Otherwise a reception stays if any
            // of its done-service users has a listed doctor, even when the reception's own doctor
            // is not listed.
            if (request.DoctorIds?.Any() == true)
            {
                queryResult = queryResult.Where(x =>
                    x.DoneServices.Any(d =>
                        d.DoneServiceUsers.Any(u =>
                            u.DoctorId != null &&
                            request.DoctorIds.Contains(u.DoctorId.Value))));
            }

            if (request.IsDelete != null)
            {
                queryResult = queryResult.Where(x => x.IsDelete == request.IsDelete);
            }

            if (request.RoomId != null)
            {
                queryResult = queryResult.Where(x => x.RoomId == request.RoomId);
            }
            if (request.DepartmentId != null)
            {
                queryResult = queryResult.Where(x => x.DepartmentId == request.DepartmentId);
            }

            // This combines with the single DepartmentId filter using AND, so both must match when
            // both are given.
            if (request.DepartmentIds?.Any() == true)
            {
                queryResult = queryResult.Where(x => x.DepartmentId != null && request.DepartmentIds.Contains(x.DepartmentId.Value));
            }


            // Grouping, DistinctBy and the fee sums below run in memory on this materialised list.
            var data = await queryResult.ToListAsync();

            // If Doctor or User is null, the name concatenation yields " ", so such receptions
            // group under their DoctorId with a blank name.
            var groupByDoctors = data.GroupBy(x => new { x.DoctorId, FullName = x.Doctor?.User?.FirstName + " " + x.Doctor?.User?.LastName })
                .Where(g => g.Key != null);


            var resp = new DoctorReceptionSummaryReportResponse();
            foreach (var item in groupByDoctors)
            {
                // DoctorFee sums UserShareAmount, with null counted as 0, only for done-service
                // users whose DoctorId equals the group's doctor. For example, shares of 50 and 30
                // for that doctor give 80. ServiceCost sums the full cost of each done service
                // that has at least one such user.
                resp.Data.Add(new DoctorReceptionSummaryReportDetails
                {
                    DoctorFullName = item.Key.FullName,
                    ReceptionPayments = item.Sum(x => x.Paid),
                    InsuranceContractDiscount = item.Sum(x => x.InsuranceContractDiscount),
                    CenterDiscount = item.Sum(x => x.CenterDiscount),
                    DoctorDiscount = item.Sum(x => x.DoctorDiscount),
                    ServiceDiscount = item.Sum(x => x.ServiceDiscount),
                    WithoutInsuranceCount = item.Count(x => x.InsuranceId == AppConstants.NoInsuranceId),
                    WithInsuranceCount = item.Count(x => x.InsuranceId != AppConstants.NoInsuranceId),
                    ReceptionCount = item.Count(),
                    TotalPatientCount = item.DistinctBy(x => x.PatientId).Count(),

                    DoctorFee = item.SelectMany(x => x.DoneServices)
                        .Where(d => d.DoneServiceUsers.Any(u => u.DoctorId == item.Key.DoctorId))
                        .SelectMany(x => x.DoneServiceUsers)
                        .Where(u => u.DoctorId == item.Key.DoctorId)
                        .Sum(x => x.UserShareAmount ?? 0),

                    ServiceCost = item.SelectMany(x => x.DoneServices)
                        .Where(d => d.DoneServiceUsers.Any(u => u.DoctorId == item.Key.DoctorId))
                        .Sum(x => x.ServiceCost),
                });
            }


            return resp;
        }

    }

}
