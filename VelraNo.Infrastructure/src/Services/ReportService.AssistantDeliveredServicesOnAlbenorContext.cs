/*
 * Builds a per-assistant, per-service report of delivered services for the current center. The
 * database query filters receptions by center, by date and by the optional assistant, insurance,
 * deletion, room and department values, then loads their done services that have an assistant.
 * Each done service is credited to the first of its users with an assistant id. That rule is used
 * both by the in-memory assistant filter and by grouping. Groups become report rows with cost sums
 * and insurance counts, and a second query over the same filtered receptions supplies the distinct
 * insurance ids.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence;
using System.Linq.Expressions;
using VelraNo.Persistence.Extensions;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService(AlbenorContext context, IAlbenorAppContext appContext) : IReportService, IScopedDependency
{
    public async Task<AssistantDeliveredServicesReportResponse?> AssistantDeliveredServicesReport(
        GetAssistantDeliveredServicesReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerIdFilter = appContext.GetCenterId();
        // AsSplitQuery runs the Include paths as separate SQL statements, so the several
        // collection joins don't multiply rows; AsNoTracking fits because the entities are only
        // read.
        var query = context.Receptions
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.ServiceDetail)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.CenterServiceDetail)
            .ThenInclude(x => x.InsuranceFunds)
            .ThenInclude(x => x.Insurance)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.DoneServiceUsers)
            .ThenInclude(x => x.Assistant)
            .FilterCenter(centerIdFilter)
            .FilterByDateTime(request, s => s.ReceptionDate)
            .Where(s => s.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null)))
            .AsNoTracking()
            .AsSplitQuery();

        // This filter works on whole receptions. One listed assistant on any done service keeps
        // the reception; its services by other assistants are dropped after loading.
        if (request.AssistantIds?.Any() == true)
        {
            query = query.Where(s => s.DoneServices.Any(d =>
                d.DoneServiceUsers.Any(u => u.AssistantId != null &&
                                            request.AssistantIds.Contains(u.AssistantId.Value))));
        }

        if (request.InsuranceId != null)
        {
            // This compares the reception's own InsuranceId, not the insurance fund attached to
            // each done service.
            query = query.Where(x => x.InsuranceId == request.InsuranceId.Value);
        }

        if (request.IsDelete != null)
        {
            query = query.Where(x => x.IsDelete == request.IsDelete);
        }

        if (request.RoomId != null)
        {
            query = query.Where(x => x.RoomId == request.RoomId);
        }

        if (request.DepartmentId != null)
        {
            query = query.Where(x => x.DepartmentId == request.DepartmentId);
        }

        var data = await query.SelectMany(x => x.DoneServices)
            .Where(d => d.DoneServiceUsers.Any(u => u.AssistantId != null)).ToListAsync();
        // Here a single service is kept only if its first assistant user is in the list. For
        // example, a service with assistants A then B is dropped when the list is [B].
        if (request.AssistantIds?.Any() == true)
        {
            data = data.Where(d => request.AssistantIds.Contains(
                d.DoneServiceUsers.First(a => a.AssistantId != null).AssistantId!.Value)).ToList();
        }
        // The key pairs the service detail with that same first assistant, so each assistant's
        // repeats of one service fall into a single row.
        var groupData = data.GroupBy(x => new
        {
            x.CenterServiceDetail.ServiceDetailId,
            AssistantId = x.DoneServiceUsers.First(a => a.AssistantId != null).AssistantId,
        });
        var rst = new AssistantDeliveredServicesReportResponse{};
        // This is a second database query over the reception filters, so it lists reception
        // insurances, including those of receptions whose services the in-memory filter dropped.
        rst.Insurances = await query.Where(x => x.InsuranceId != null).Select(x => x.InsuranceId).Distinct()
            .Select(x => new AsssistantInsuranceResponse(x.Value)).ToArrayAsync();
        foreach (var item in groupData)
        {
            // This is matched by service detail only, so it may come from another assistant's
            // group; it is used only for GroupId.
            var doneService = data.FirstOrDefault(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId);
            var user = item.First().DoneServiceUsers.First(x=>x.AssistantId != null).Assistant;
            var serviceDetail = item.First().CenterServiceDetail.ServiceDetail;
            // The ServiceDetailId test always holds inside a group, and DeliveredCount equals the
            // group size. For example, three services with one at NoInsuranceId give 1 without
            // insurance, 2 with insurance and 3 delivered.
            rst.Data.Add(new AssistantDeliveredServicesReportDetails
            {
                AssistantFullName = $"{user.FirstName} {user.LastName}",
                Amount = item.Sum(x => x.ServiceCost),
                WithoutInsuranceCount = item.Count(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && x.CenterServiceDetail.InsuranceFunds.InsuranceId == AppConstants.NoInsuranceId),
                WithInsuranceCount = item.Count(x=> x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && x.CenterServiceDetail.InsuranceFunds.InsuranceId != AppConstants.NoInsuranceId),
                DeliveredCount = item.Count(x => x.CenterServiceDetail.ServiceDetailId == item.Key.ServiceDetailId && (x.CenterServiceDetail.InsuranceFunds.InsuranceId == AppConstants.NoInsuranceId || x.CenterServiceDetail.InsuranceFunds.InsuranceId != AppConstants.NoInsuranceId)),
                ServiceName = serviceDetail?.Title, 
                ServiceDetailGroupId = doneService?.CenterServiceDetail?.ServiceDetail?.GroupId ?? 0,
            });
        }

        // Rows are sorted by the built full name first, then by service title.
        rst.Data = rst.Data.OrderBy(x => x.AssistantFullName).ThenBy(x => x.ServiceName).ToList();
        return rst;
    }
}
