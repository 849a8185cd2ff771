/*
 * Rejects a result update with a BadRequestException when the submitted numeric results of
 * differential tests in one group don't add up to that group's required sum.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.DoneService;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;

namespace VelraNo.Infrastructure.Services;

public partial class LaboratoryReportService : ILaboratoryReportService, IScopedDependency
{
    private async Task ValidateDifferentialSumsAsync(UpdateDoneServiceResultDto request)
    {
        var doneServiceIds = request.Results.Select(x => x.DoneServiceId).ToList();

        // Loads only done services whose service detail is differential; request ids that match
        // none are ignored.
        var servicesData =
            await _context.DoneServices
            .Where(x => doneServiceIds.Contains(x.Id) && x.CenterServiceDetail.ServiceDetail.IsDifferential)
            .Select(x => new
            {
                x.Id,
                x.CenterServiceDetail.ServiceDetail.GroupId,
                x.CenterServiceDetail.ServiceDetail.ServiceDetailGroup.DifferentialSum
            })
            .ToListAsync();

        var servicesGroupedData = servicesData.GroupBy(x => x.GroupId).ToList();

        if (servicesGroupedData.Any())
        {
            foreach (var group in servicesGroupedData)
            {
                var groupId = group.Key;
                var diffServiceIds = group.Select(x => x.Id).ToList();

                // Null results count as zero, so with a required sum of 100, results 60, 30 and
                // null total 90 and fail.
                var groupSum = request.Results.Where(x => diffServiceIds.Contains(x.DoneServiceId)).Sum(x => x.NumericResult.GetValueOrDefault());
                // All rows in a group share one group, so the first row's required sum applies to
                // the whole group.
                var differentialSum = group.First().DifferentialSum;

                // A group with no required sum is skipped.
                if (differentialSum.HasValue && groupSum != differentialSum)
                {
                    // The message lists every differential detail in the group, not only those
                    // submitted.
                    var serviceDetails = await _context.ServiceDetails.Where(x => x.GroupId == groupId && x.IsDifferential).Select(x => x.Title).ToListAsync();
                    throw new BadRequestException($"جمع تست های {string.Join(',', serviceDetails)} می بایست برابر با {differentialSum} باشد");
                }
            }
        }
    }
}
