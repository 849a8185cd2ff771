/*
 * Builds a per-assistant salary summary for the current user's center. Matching receptions are
 * fetched in one database query, then grouped in memory by the reception's assistant. Each group
 * becomes one detail row with summed costs, discounts, share amounts and counts. All filtering
 * happens in the query, and all aggregation happens afterwards on the loaded list.
 */
using System.Data;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Requests.SmsApi;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities;
using VelraNo.License.DTOs;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    public async Task<GetAssistantSalaryResponse> GetAssistantSalarySummary(
        GetAssistantSalarySummaryRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerId = currentUser.GetCenterId();

        // Soft-deleted receptions are dropped, and the Any condition keeps only receptions where
        // some done service has a user linked to an assistant.
        var receptions = db.Receptions
            .Include(x => x.ReceptionPayments)
            .Include(x => x.Assistant)
            .Include(x => x.DoneServices)
            .ThenInclude(x => x.DoneServiceUsers)
            .FilterCenter(centerId)
            .FilterByDateTime(request, (s) => s.ReceptionDate)
            .Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.AssistantId != null)) && !x.IsDelete);

        // A null or empty id list skips this filter, so every assistant is included. Otherwise a
        // reception stays if any of its service users has an assistant id from the list.
        if (request.AssistantIds?.Any() == true)
        {
            receptions = receptions.Where(x =>
                x.DoneServices.Any(d =>
                    d.DoneServiceUsers.Any(u => u.AssistantId != null &&
                                                request.AssistantIds.Contains(u.AssistantId!.Value))));
        }

        // Split query loads each included collection with its own SQL statement instead of one
        // join that multiplies rows. No tracking is needed because the results are only read.
        var receptionItems = await receptions
            .AsNoTracking()
            .AsSplitQuery()
            .ToListAsync();

        // Grouping uses the reception's own AssistantId. A reception without an assistant falls
        // into a group whose name concatenates to a single space and whose id is reported as 0.
        var itx = receptionItems
            .GroupBy(x => new { x.AssistantId, FullName = x.Assistant?.FirstName + " " + x.Assistant?.LastName })
            .Where(g => g.Key != null);

        var res = new GetAssistantSalaryResponse();
        foreach (var item in itx)

        {
            // Only service users whose AssistantId equals the group's key are counted, and a
            // missing share adds 0, so shares of 100 and null give 100.
            var assistantShare =
                item
                    .SelectMany(x => x.DoneServices
                        .Where(d => d.DoneServiceUsers.Any(
                            u => u.AssistantId == item.Key.AssistantId)))
                    .SelectMany(x => x.DoneServiceUsers)
                    .Where(u => u.AssistantId == item.Key.AssistantId)
                    .Sum(x => x.UserShareAmount ?? 0);

            // Takes the same path as the assistant share but sums the center's part.
            var centerShare =
                item
                    .SelectMany(x => x.DoneServices
                        .Where(d => d.DoneServiceUsers.Any(
                            u => u.AssistantId == item.Key.AssistantId)))
                    .SelectMany(x => x.DoneServiceUsers)
                    .Where(u => u.AssistantId == item.Key.AssistantId)
                    .Sum(x => x.CenterShareAmount ?? 0);

            // AssistantDiscount is taken from the reception's DoctorDiscount. Three receptions by
            // two patients give a ReceptionCount of 3 and a PatientCount of 2.
            res.List.Add(new GetAssistantSalaryResponse.Detail()
            {
                AssistantId = item.Key.AssistantId ?? 0,
                AssistantFullName = item.Key.FullName,
                ServiceCost = item.Sum(x => x.ServicesCost),
                InsuranceContractDiscount = item.Sum(x => x.InsuranceContractDiscount),
                CenterDiscount = item.Sum(x => x.CenterDiscount),
                AssistantDiscount = item.Sum(x => x.DoctorDiscount),
                ServiceDiscount = item.Sum(x => x.ServiceDiscount),
                AssistantShareAmount = assistantShare,
                CenterShareAmount = centerShare,
                ReceptionCount = item.Count(),
                PatientCount = item.DistinctBy(x => x.PatientId).Count(),
            });
        }

        return res;
    }
}
