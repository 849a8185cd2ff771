/*
 * Builds a sale-factor report scoped to the current clinic and office. It filters sale-factor
 * detail rows by the request's date range and optionally by material and insurance. The same
 * filtered query then runs several times: once for the quantity total, once for the sum of
 * distinct factors, once for a material list, and once for a mapped page of rows.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.Extensions;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService
{
    public async Task<SaleFactorReportResponse> GetSaleFactorReportAsync(GetSaleFactorReportParameters request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // Its ClinicId and OfficeId limit every later result to one center.
        var centerInfo = _centerService.GetCenterId();

        var query = _context.SaleFactorDetails
            .Include(x => x.Factor)
            .Include(x => x.Factor.Patient.User)
            .Include(x => x.Factor.Secretary)
            .Include(x => x.Factor.Assistant)
            .Include(x => x.Factor.Doctor.User)
            .Include(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId).FilterByDateTime(request, s => s.Factor.SaleDate).AsSplitQuery();

        
        // These optional filters narrow the totals, the material list and the page alike.
        if (request.MaterialId is not null)
            query = query.Where(m => m.MaterialInsuranceAmount.MaterialId == request.MaterialId);

        if (request.InsuranceIds?.Any() == true)
            query = query.Where(m => request.InsuranceIds.Contains(m.MaterialInsuranceAmount.InsuranceId));

        var result = new SaleFactorReportResponse();

        result.TotalCount = await query.SumAsync(x => x.Count);
        // Distinct keeps a factor with several matching lines from being summed once per line,
        // e.g. FactorSum 500 across two lines adds 500, not 1000.
        result.TotalAmount = await query.Select(x => x.Factor).Distinct().SumAsync(f => f.FactorSum);
        // Yields one entry per matching detail row.
        result.Materials = (await query.Select(x => new 
            {
                x.MaterialInsuranceAmount.MaterialId,
                x.MaterialInsuranceAmount.Material.Name
            }).ToListAsync()).Select(x =>
        {
            return new SelectListItemDto { Id = x.MaterialId, Title = x.Name };
        });
        
        // Paging comes last, so the totals above cover all matches, not just this page.
        result.Data = await query.ToPagedList<SaleFactorDetail, SaleFactorDetailReportResponse>(_mapper, request.PageNumber, request.PageSize);
        return result;
    }
}
