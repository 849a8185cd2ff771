/*
 * Builds a report of delivered services for the current center, with one row per service and
 * doctor. The method first narrows receptions in the database by center, date, doctor, insurance,
 * deletion flag, room and department. It then loads their done services and groups them in memory
 * by service detail and first assigned doctor. Each row gets a cost total and insured and
 * uninsured counts, and the response also lists the distinct insurances of the matching
 * receptions.
 */
using System.Net.Http.Json;
using System.Text.Json;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService(
    IWriteDbContext writeDbContext,
    IWebHostEnvironment env,
    ICenterManager centerManager,
    IMapper mapper)
    : IReportService, IScopedDependency
{
    public async Task<DoctorDeliveredServicesReportResponse> GetDeliveredServicesReport(GetDeliveredServicesReportParams request)
    {
        // Checked before any query is built, so a missing request fails at once rather than
        // partway through.
        Ensure.ArgumentNotNull(request, nameof(request));
        // Every query below is scoped to this center, including the later insurance list that
        // reuses the same query.
        var centerId = centerManager.GetCenterId();
        var query = writeDbContext.Receptions
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.InsuranceFunds)
            .ThenInclude(x => x.Insurance)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.DoneServiceUsers)
            .ThenInclude(x => x.Doctor)
            .ThenInclude(x => x.User)
            .FilterCenter(centerId)
            .FilterByDateTime(request, s => s.ReceptionDate)
            .Where(x => x.DoneServices.Any(d=> d.DoneServiceUsers.Any(u=> u.DoctorId != null)))
            .AsNoTracking()
            .AsSplitQuery();


        // Doctor IDs match at reception level: a reception with any listed doctor passes, and its
        // services by other doctors are dropped after loading.
        if (request.DoctorIds?.Any() == true)
            query = query.Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId != null && request.DoctorIds.Contains(u.DoctorId.Value))));

        // Each optional filter below applies only when its value is set; a null IsDelete keeps
        // both deleted and non-deleted receptions.
        if (request.InsuranceId != null)
            query = query.Where(x => x.InsuranceId == request.InsuranceId.Value);

        if (request.IsDelete != null)
            query = query.Where(x => x.IsDelete == request.IsDelete.Value);

        if (request.RoomId != null)
            query = query.Where(x => x.RoomId == request.RoomId);
            
        if (request.DepartmentId != null)
            query = query.Where(x => x.DepartmentId == request.DepartmentId);


        // Flattens every done service of the matching receptions, so services with no doctor still
        // come through unless the doctor filter below removes them.
        var doneServices = await query.SelectMany(x => x.DoneServices).ToListAsync();
        // Only the first doctor-assigned user of each service is checked, so a service shared by
        // several doctors is kept or dropped by that one doctor.
        if (request.DoctorIds?.Any() == true)
            doneServices = doneServices
                .Where(d => d.DoneServiceUsers.FirstOrDefault(u => u.DoctorId != null)?.DoctorId is { } doctorId &&
                            request.DoctorIds.Contains(doctorId))
                .ToList();

        // Services with no doctor get a null DoctorId, giving one separate group per service for
        // them.
        var groups = doneServices.GroupBy(x => new
        {
            x.CenterServiceDetail.ServiceDetailId,
            DoctorId = x.DoneServiceUsers.FirstOrDefault(u => u.DoctorId != null)?.DoctorId
        });

        // Runs a second database query on the same filtered receptions; it is not narrowed by the
        // in-memory doctor filter applied to the services.
        var response = new DoctorDeliveredServicesReportResponse
        {
            Insurances = await query
                .Where(x => x.InsuranceId != null)
                .Select(x => x.InsuranceId)
                .Distinct()
                .Select(x => new InsuranceResponse(x.Value))
                .ToArrayAsync()
        };

        foreach (var item in groups)
        {
            // Matched on service detail alone, so it may be a service from another doctor's group.
            var firstItem = doneServices.FirstOrDefault(x =>
                x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId);
            // A group from GroupBy always has at least one element, so this is the first service
            // of the group.
            var doneService = item.FirstOrDefault();
            var doctorUser = doneService?.DoneServiceUsers.FirstOrDefault(x => x.DoctorId != null)?.Doctor?.User;
            // When the title or the doctor's user is missing, the row shows the fixed placeholder
            // text instead. DeliveredCount's condition holds for every item, so it equals the
            // group size and the sum of the other two counts.
            var serviceDetail = doneService?.CenterServiceDetail?.ServiceDetail;

            // The three counts are taken from this group only, so each doctor's row counts its own
            // services.
            response.Data.Add(new DoctorDeliveredServicesReportDetails
            {
                DoctorFullName =
                    doctorUser != null
                        ? $"{doctorUser.FirstName} {doctorUser.LastName}"
                        : "نامشخص",
                Amount = item.Sum(x => x.ServiceCost),
                WithoutInsuranceCount =
                    item.Count(x =>
                        x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId &&
                        x.CenterServiceDetail.InsuranceFunds.InsuranceId == AppConstants.NoInsuranceId),
                WithInsuranceCount =
                    item.Count(x =>
                        x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId &&
                        !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == AppConstants.NoInsuranceId)),
                DeliveredCount =
                    item.Count(x =>
                        x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId &&
                        (x.CenterServiceDetail.InsuranceFunds.InsuranceId == AppConstants.NoInsuranceId || !(x.CenterServiceDetail.InsuranceFunds.InsuranceId == AppConstants.NoInsuranceId))),
                ServiceName = serviceDetail?.Title ?? "نامشخص",
                ServiceDetailGroupId = firstItem?.CenterServiceDetail?.ServiceDetail?.GroupId ?? 0,
            });
        }

        // Rows with the same doctor name are ordered by service name, using the default string
        // comparer.
        response.Data = response.Data.OrderBy(x => x.DoctorFullName).ThenBy(x=> x.ServiceName).ToList();

        return response;
    }
}
