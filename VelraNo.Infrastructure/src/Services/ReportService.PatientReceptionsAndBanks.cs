/*
 * Builds two reports for the current center: a per-patient summary of receptions and a list of
 * reception payments totalled by bank. The patient report filters receptions in the database by
 * center, date range and optional request fields, then loads them and groups them in memory by
 * patient to sum payments and discounts and count insured receptions. The Excel export runs that
 * report again and maps its rows into export DTOs. The bank report takes its query from
 * GetBanksReportQuery, pages it, and loads it again in full to build per-bank totals, both overall
 * and for the current page.
 */
using AutoMapper;
using VelraNo.Application.Contracts;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Application.Extensions;
using System.IO;
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    /// <summary>
    /// A request field adds its filter only when it is non-null, so a request with every optional
    /// field null returns all receptions of the center in the date range.
    /// </summary>
    public async Task<GetPatientReceptionReportResponseDto> GetPatientReceptionReportAsync(GetPatientReceptionReportRequestParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerDto = _centerService.GetCenterId();
        // AsSplitQuery loads the payments and the patient and user includes with separate SQL
        // queries. The descending date order carries into the groups below, because in-memory
        // GroupBy orders groups by where each key first appears, so the patient with the latest
        // reception comes first.
        var query = _context
                          .Receptions
                          .Include(x => x.ReceptionPayments)
                          .Include(x => x.Patient)
                          .ThenInclude(x => x.User)
                          .FilterCenter(centerDto)
                          .FilterByDateTime(request, s => s.ReceptionDate)
                          .OrderByDescending(x => x.ReceptionDate)
                          .AsNoTracking()
                          .AsSplitQuery();
        if (request.DoctorId != null)
        {
            // Keeps a reception when at least one of its done services has a participant with the
            // requested doctor; DoneServices is only used in this SQL filter and is not loaded.
            query = query.Where(x => x.DoneServices.Any(d => d.DoneServiceUsers.Any(u => u.DoctorId == request.DoctorId)));
        }
        if (request.PatientId != null)
        {
            query = query.Where(x => x.PatientId == request.PatientId);
        }
        if (request.InsuranceId != null)
        {
            query = query.Where(x => x.InsuranceId == request.InsuranceId);
        }
        if (request.SupplementInsuranceId != null)
        {
            query = query.Where(x => x.SupplementInsuranceId == request.SupplementInsuranceId);
        }
        // When IsDelete is null, this method adds no filter on it.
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
        // The key pairs PatientId with a name built through null-conditionals, so a patient with
        // FirstName "A" and no LastName is keyed as "A ", and a missing user gives a single space.
        var result = (await query.ToListAsync())
                     .GroupBy(x => new 
                     {
                         x.PatientId,
                         FullName = x.Patient?.User?.FirstName + " " + x.Patient?.User?.LastName
                     });

        GetPatientReceptionReportResponseDto response = new();

        foreach (var group in result)
        {
            // A reception with null ReceptionPayments adds nothing to the payment sum. A null
            // InsuranceId is compared as 0, and each reception lands in exactly one of the two
            // insurance counts, so they add up to ReceptionCount.
            response.Data.Add(new GetPatientReceptionReportResponseDetailsDto
            {
                PatientFullName = group.Key.FullName,
                ReceptionPayments = group
                                    .Where(x => x.ReceptionPayments != null)
                                    .SelectMany(x => x.ReceptionPayments)
                                    .Sum(x => x.Amount),
                CenterDiscount = group.Sum(x => x.CenterDiscount),
                DoctorDiscount = group.Sum(x => x.DoctorDiscount),
                WithoutInsuranceCount = group.Count(x => x.InsuranceId.GetValueOrDefault() == AppConstants.NoInsuranceId),
                WithInsuranceCount = group.Count(x => x.InsuranceId.GetValueOrDefault() != AppConstants.NoInsuranceId),
                ReceptionCount = group.Count()
            });
        }

        return response;
    }

    /// <summary>
    /// Maps each detail row to an export row and hands the rows, a fixed title and the sheet name
    /// to the document service, which builds the returned stream.
    /// </summary>
    public async Task<MemoryStream> GetPatientReceptionReportExportToExcelAsync(GetPatientReceptionReportRequestParams request)
    {
        var data = await GetPatientReceptionReportAsync(request);

        return _documentService.ExportReportToExcel<GetPatientReceptionReportResponseExportDto>(new()
        {
            Items = _mapper.Map<List<GetPatientReceptionReportResponseExportDto>>(data.Data),
            Title = "بیماران پذیرش شده ",
            SheetName = "Sheet1"
        });
    }

    public async Task<BanksReportResponse> GetBankReportAsync(GetBankReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var query = GetBanksReportQuery(request);
        // The paged list is mapped to PaymentsListResponse rows, using the request's PageNumber
        // and PageSize.
        var data = await query.ToPagedList<ReceptionPayment, BanksReportResponse.PaymentsListResponse>(_mapper, request.PageNumber, request.PageSize);

        // Groups every matching payment by BankId and takes the name from the group's first
        // payment. The group with a null BankId gets the fixed fallback name.
        var BanksSummaryReport = (await query.ToListAsync())
                                           .GroupBy(x => x.BankId)
                                           .Select(x => new ReceptionPaymentsForReportResponse
                                           {
                                               Amount = x.Sum(t => t.Amount),
                                               BankId = x.Key,
                                               BankName = x.First().Bank?.Name ?? "حساب بیماران"
                                           })
                                           .ToList();

        // The same per-bank grouping, limited to payments that have PaidFromPatientAccount set to
        // true.
        var AccountAmountTotal = (await query.Where(x => x.PaidFromPatientAccount == true)
                                             .ToListAsync())
                                             .GroupBy(x => x.BankId)
                                             .Select(x => new ReceptionPaymentsForReportResponse
                                             {
                                                 Amount = x.Sum(t => t.Amount),
                                                 BankId = x.Key,
                                                 BankName = x.First().Bank?.Name ?? "حساب بیماران"
                                             })
                                             .ToList();

        // Covers only the rows of the current page and groups them by BankName rather than BankId,
        // so two banks with the same name share one total.
        var BanksSummaryThisPage = data.List.GroupBy(x => x.BankName)
        .Select(x => new ReceptionPaymentsForReportResponse
        {
            Amount = x.Sum(t => t.Amount),
            BankName = x.First().BankName ?? "حساب بیماران",
        }).ToList();

        // BanksAmountTotal counts every group, while BankAmountTotal leaves out the null-BankId
        // group. For example, with bank groups of 100 and 40 plus a null-BankId group of 30, these
        // are 170 and 140. DataForPrint runs the query once more, unpaged.
        return new BanksReportResponse
        {
            Data = data,
            DataForPrint = _mapper.Map<List<BanksReportResponse.PaymentsListResponse>>(await query.ToListAsync()),
            ExtraData = new
            {
                BanksSummaryReport,
                BanksSummaryThisPage,
                BanksAmountTotal = BanksSummaryReport.Sum(x => x.Amount),
                BankAmountTotal = BanksSummaryReport.Where(x => x.BankId != null).Sum(x => x.Amount),
                AllPageBanksAmountTotal = BanksSummaryThisPage.Sum(x => x.Amount)
            }
        };
    }
}
