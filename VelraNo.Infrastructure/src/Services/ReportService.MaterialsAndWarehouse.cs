/*
 * Builds materials and warehouse reports scoped to the current clinic and office. The used-or-sold
 * report queries reception material usages and sale factor lines separately. Both queries are
 * filtered by center, date range and, optionally, insurance. Each result set is mapped into one
 * shared row shape, then merged, sorted and paged in memory, with a price total attached. The
 * warehouse drug report builds one query through GetWarehouseDrugReportQuery and uses it for both
 * the paged result and the Excel export, so the two outputs stay filtered the same way.
 */
using AutoMapper;
using DNTPersianUtils.Core;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Responses.PagedList;
using System.Linq.Expressions;

using PaginationParams = VelraNo.Services.Responses.PagedList.PaginationParams;
namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService
{
    public async Task<PagedList<UsedOrSaleMaterialResponse>> GetUsedOrSaleMaterialsReportAsync(GetUsedOrSaleMaterialsReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        // The returned ClinicId and OfficeId scope both queries below, so rows from other centers
        // never enter the report.
        var centerInfo = _centerService.GetCenterId();

        // Used materials are filtered by the reception's date, while sale lines below use the
        // factor's SaleDate.
        var usedMaterialsQuery = _context.UsedMaterials
            .Include(x => x.Reception)
            .Include(x => x.Reception.Insurance)
            .Include(x => x.Reception.Patient.User)
            .Include(x => x.Reception.Doctor.User)
            .Include(x => x.Reception.Creator)
            .Include(x => x.MaterialInsuranceAmount.Material)
            .FilterByDateTime(request, s => s.Reception.ReceptionDate)
            .Where(x => x.Reception.ClinicId == centerInfo.ClinicId && x.Reception.OfficeId == centerInfo.OfficeId)
            .OrderByDescending(x => x.CreateDate)
            .AsNoTracking()
            .AsSplitQuery();

        var salesMaterialsQuery = _context.SaleFactorDetails
            .Include(x => x.Factor)
            .Include(x => x.Factor.Patient.User)
            .Include(x => x.Factor.Secretary)
            .Include(x => x.Factor.Assistant)
            .Include(x => x.Factor.Doctor.User)
            .Include(x => x.MaterialInsuranceAmount)
            .ThenInclude(x => x.Material)
            .Where(x => x.Factor.ClinicId == centerInfo.ClinicId && x.Factor.OfficeId == centerInfo.OfficeId)
            .FilterByDateTime(request, s => s.Factor.SaleDate)
            .OrderByDescending(x => x.CreateDate)
            .AsNoTracking()
            .AsSplitQuery();

        // A null or empty InsuranceIds list means no insurance filter, so every insurance is
        // included.
        if (request.InsuranceIds != null && request.InsuranceIds.Any())
        {
            usedMaterialsQuery = usedMaterialsQuery.Where(m => request.InsuranceIds.Contains(m.MaterialInsuranceAmount.InsuranceId));
            salesMaterialsQuery = salesMaterialsQuery.Where(m => request.InsuranceIds.Contains(m.MaterialInsuranceAmount.InsuranceId));
        }

        // Both queries load every matching row before paging, because the two sources can only be
        // merged and sorted together in memory. The cost grows with the whole date range, not with
        // the page size.
        var usedMaterialsEntities = await usedMaterialsQuery.ToListAsync();
        var usedMaterialsResult = _mapper.Map<List<UsedMaterialReportResponse>>(usedMaterialsEntities);

        var salesMaterialsEntities = await salesMaterialsQuery.ToListAsync();
        var salesMaterialsResult = _mapper.Map<List<SaleFactorDetailReportResponse>>(salesMaterialsEntities);

        var combinedData = new List<UsedOrSaleMaterialResponse>();
        // Used rows carry ReceptionId and leave FactorId unset, and sale rows do the reverse,
        // which shows where each row came from.
        combinedData.AddRange(usedMaterialsResult.Select(x => new UsedOrSaleMaterialResponse
        {
            Id = x.Id,
            CreateDate = x.CreateDate,
            PersonFullName = x.PatientFullName,
            Count = x.Count,
            ReceptionId = x.ReceptionId,
            MaterialId = x.MaterialId,
            MaterialName = x.MaterialName,
            Price = x.MaterialCost,
        }));
        // SaleDate fills CreateDate so that sale rows sort by sale date alongside the used rows.
        combinedData.AddRange(salesMaterialsResult.Select(x => new UsedOrSaleMaterialResponse
        {
            Id = x.Id,
            CreateDate = x.SaleDate,
            PersonFullName = x.CustomerName,
            Count = x.Count,
            MaterialId = x.MaterialId,
            MaterialName = x.MaterialName,
            Price = x.Price,
            FactorId = x.FactorId,
            CustomFactorId = x.CustomFactorId!.ToString()!,
        }));

        // The total counts every merged row before paging, so it matches the full combined list.
        var totalCount = usedMaterialsResult.Count + salesMaterialsResult.Count;

        // PageNumber and PageSize must have values, because the null-forgiving Value accesses
        // throw when they are null. For example, page 2 with size 10 skips 10 rows and takes 10,
        // and 25 rows give TotalPages = ceil(2.5) = 3. Summary adds up Price over all combined
        // rows, not only the current page.
        return new PagedList<UsedOrSaleMaterialResponse>
        {
            List = combinedData.OrderByDescending(x => x.CreateDate).Skip((request.PageNumber!.Value - 1) * request.PageSize!.Value)
            .Take(request.PageSize!.Value).ToList(),
            Pagination = new PaginationParams()
            {
                PageSize = request.PageSize,
                PageNumber = request.PageNumber!.Value,
                TotalCount = totalCount,
                TotalPages = (int)Math.Ceiling(totalCount / (decimal)request.PageSize!.Value),
            },
            ExtraData = new { Summary = combinedData.Sum(x => x.Price) }
        };


    }

    /// <summary>
    /// ToPagedList pages and projects the shared query through the mapper configuration.
    /// </summary>
    public async Task<PagedList<GetWareHouseMaterialDto>> GetWarehouseDrugReportAsync(GetWareHouseMaterialParams request)
    {
        return await GetWarehouseDrugReportQuery(request)
            .ToPagedList<SaleFactorDetail, GetWareHouseMaterialDto>(_mapper.ConfigurationProvider);
    }

    /// <summary>
    /// The export loads every matching row without paging. The rows are mapped twice, first to the
    /// report DTO and then to the Excel row type, so the export reuses the report's mapping.
    /// </summary>
    public async Task<MemoryStream> GetWarehouseDrugReportExportToExcelAsync(GetWareHouseMaterialParams request)
    {
        var query = GetWarehouseDrugReportQuery(request);
        var filterToData = _mapper.Map<List<GetWareHouseMaterialDto>>(await query.ToListAsync());
        var exportItems = _mapper.Map<List<GetWareHouseDrugReportExportToExcel>>(filterToData);


        return _documentService.ExportReportToExcel<GetWareHouseDrugReportExportToExcel>(new()
        {
            Items = exportItems,
            Title = "گزارش انبار دارویی",
            SheetName = "Sheet1"
        });
    }
}
