/*
 * Builds a per-assistant summary of receptions for the current user's center. Receptions in the
 * requested date range that have a done-service user with an assistant are filtered in the
 * database by optional assistant, deletion, room and department criteria, then loaded. Grouping
 * and every sum or count run in memory over that loaded list.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.Extensions;
using System.Linq;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services
{
    public partial class ReportService : IReportService, IScopedDependency
    {
        public async Task<AssisatntReceptionSummaryReportResponse> GetAssisatntReceptionSummaryReportAsync(GetAssistantWorkSummaryReportParams request)
        {
            Ensure.ArgumentNotNull(request, nameof(request));

            var centerId = _currentUserService.GetCenterId();

            // The includes are required because the in-memory aggregation reads payments,
            // assistant names, done services and their users. Split query loads each included
            // collection with its own SQL query.
            var query = _context.Receptions
                .Include(x => x.ReceptionPayments)
                .Include(x => x.Assistant)
                .Include(x => x.DoneServices).ThenInclude(x => x.DoneServiceUsers)
                .FilterCenter(centerId)
                .FilterByDateTime(request, s => s.ReceptionDate)
                .Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null)))
                .AsNoTracking()
                .AsSplitQuery();

            // A null or empty assistant list skips this filter.
            if (request.AssistantIds?.Any() == true)
                query = query
                    .Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null && request.AssistantIds.Contains(u.AssistantId.Value))));

            // A null IsDelete keeps both deleted and non-deleted receptions.
            if (request.IsDelete != null)
                query = query.Where(x => x.IsDelete == request.IsDelete);

            if (request.RoomId != null)
                query = query.Where(x => x.RoomId == request.RoomId);

            if (request.DepartmentId != null)
                query = query.Where(x => x.DepartmentId == request.DepartmentId);

            var receptions = await query.ToListAsync();

            // Groups by the reception's own AssistantId, while the filters above match
            // done-service users. A missing Assistant yields the name " ", because concatenating
            // nulls gives empty strings.
            var summaryByAssistant = receptions
                .GroupBy(x => new { x.AssistantId, FullName = x.Assistant?.FirstName + " " + x.Assistant?.LastName })
                .ToList();

            var response = new AssisatntReceptionSummaryReportResponse();

            foreach (var item in summaryByAssistant)
            {
                // The two insurance counts always add up to ReceptionCount. AssistantFee sums
                // UserShareAmount, with null counted as 0, over done-service users whose assistant
                // matches the group key. ServiceCost sums the cost of each done service that has
                // such a user. For example, one matching user sharing 50 on a service costing 200
                // gives fee 50 and cost 200.
                response.Data.Add(new AssistantReceptionSummaryReportDetailsResponse
                {
                    AssistantFullName = item.Key.FullName,
                    ReceptionPayments = item.Sum(x => x.Paid),
                    CenterDiscount = item.Sum(x => x.CenterDiscount),
                    AssistantDiscount = item.Sum(x => x.DoctorDiscount),
                    ServiceDiscount = item.Sum(x => x.ServiceDiscount),
                    WithoutInsuranceCount = item.Count(x => x.InsuranceId == AppConstants.NoInsuranceId),
                    WithInsuranceCount = item.Count(x => x.InsuranceId != AppConstants.NoInsuranceId),
                    ReceptionCount = item.Count(),
                    InsuranceContractDiscount = item.Sum(x => x.InsuranceContractDiscount),
                    AssistantFee = item.SelectMany(x => x.DoneServices.Where(d => d.DoneServiceUsers.Any(u => u.AssistantId == item.Key.AssistantId))).SelectMany(x => x.DoneServiceUsers.Where(u => u.AssistantId == item.Key.AssistantId)).Sum(x => x.UserShareAmount ?? 0),
                    ServiceCost = item.SelectMany(x => x.DoneServices.Where(d => d.DoneServiceUsers.Any(u => u.AssistantId == item.Key.AssistantId))).Sum(x => x.ServiceCost),
                });
            }

            return response;
        }
    }
}
