/*
 * Summarises filtered receptions per supplementary insurer: it groups them by insurer, sums the
 * insurer share, patient share, service cost and material cost of each group, and returns the rows
 * in one response.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    public async Task<SupplementaryInsuranceReportsListResponseDto> GetSupplementaryInsuranceReports(GetReceptionReportParams request)
    {
        var query = GetReceptionReportsQuery(request);

        // Grouping on the id as well as the title keeps insurers that share a title in separate
        // rows; a null title becomes the undefined label.
        var listQuery = query.
            GroupBy(x => new
            {
                x.SupplementInsuranceId,
                Title = x.SupplementaryInsurance.Title
            }).
            Select(g => new SupplementaryInsuranceReportsResponseDto(
                g.Key.Title ?? RequestTypeNames.UnDefinedSupplementaryInsurance,
                g.Sum(x => x.SupplemetInuranceShareAmount),
                g.Sum(x => x.PatientShare),
                g.Sum(x => x.ServicesCost),
                g.Sum(x => x.UsedMaterialCost)));

        // The grouped query runs in the database here, in one round trip.
        var items = await listQuery.
            ToListAsync();

        // No matching receptions gives an empty item list.
        return new(items);
    }
}
