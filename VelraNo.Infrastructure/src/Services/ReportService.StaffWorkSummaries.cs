/*
 * Builds staff work and financial reports for the current center, each scoped to the clinic and
 * office returned by _centerService.GetCenterId(). Most reports read receptions or done services
 * through read-only EF Core queries. They narrow the rows with the FilterCenter, FilterSecretary,
 * FilterDoctors and FilterByDateTime extensions, then shape the loaded rows in memory into
 * response DTOs. The assistant financial report also reads per-assistant service settings and may
 * call the salary calculator for rows that have no stored shares. Each Excel export method first
 * runs its matching report method, then passes the resulting rows to
 * _documentService.ExportReportToExcel with a title and sheet name.
 */
using DocumentFormat.OpenXml;
using HtmlToOpenXml;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Patient;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Responses.Salary;
using VelraNo.Application.Helpers;
using VelraNo.Application.Models;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Infrastructure.Services;
public partial class ReportService : IReportService, IScopedDependency
{

    /// <summary>
    /// Totals one assistant's done services in the current clinic and office, giving one response
    /// row for each pair of service detail and DentalKCost. The center and assistant share amounts
    /// come either from values stored on the done-service user row or from the salary calculator.
    /// </summary>
    public async Task<GetAssistantFinancialAmountReportResponse> GetAssistantFinancialAmountReportAsync(GetAssistantFinancialReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();


        var response = new GetAssistantFinancialAmountReportResponse();

        // The Includes load the service detail title, the reception with its payments and the user
        // rows, because all of them are read after the query runs. AsSplitQuery loads these
        // collections in separate SQL queries.
        var query = _context.DoneServices.Where(x=>x.DoneServiceUsers.Any(d=>d.AssistantId==request.AssistantId) && x.Reception.ClinicId == centerInfo.ClinicId
        && x.Reception.OfficeId == centerInfo.OfficeId)
        .Include(w=>w.CenterServiceDetail).ThenInclude(w=>w.ServiceDetail).Include(w=>w.Reception)
        .ThenInclude(w=>w.ReceptionPayments).Include(q=>q.DoneServiceUsers)
        .FilterByDateTime(request, s => s.Reception.ReceptionDate).AsSplitQuery().AsNoTracking();

        // A null IsDelete leaves both deleted and non-deleted receptions in the report; a value
        // keeps only receptions whose IsDelete matches it.
        if (request.IsDelete is not null)
        {
            query = query.Where(x => x.Reception.IsDelete == request.IsDelete.Value);
        }

        // The grouping runs in memory after loading. Two done services with the same
        // ServiceDetailId but different DentalKCost values produce two separate response rows.
        var result = (await query.ToListAsync()).GroupBy(x =>
        {
            return new { x.CenterServiceDetail.ServiceDetailId, x.CenterServiceDetail.DentalKCost };
        }).ToList();

        foreach (var item in result)
        {
            // This issues one database lookup per group. It reads the assistant's setting for this
            // service in the current clinic and office, and the setting is later passed to the
            // salary calculator.
            var centerServiceSetting = await _context.AssistantCenterServices.AsNoTracking()
                .FirstOrDefaultAsync(x => x.ServiceDetailId == item.Key.ServiceDetailId
                                          && x.AssistantId == request.AssistantId
                                          && x.ClinicId == centerInfo.ClinicId
                                          && x.OfficeId == centerInfo.OfficeId);
            // A group with no matching assistant setting is left out of the response entirely, so
            // its cost and count are not totalled anywhere.
            if (centerServiceSetting is null)
            {
                continue;
            }

            // These are long accumulators because they sum money amounts across every done service
            // in the group.
            long serviceCost = 0;
            long serviceDiscount = 0;
            long centerDiscount = 0;
            long assistantDiscount = 0;
            var serviceCount = 0;
            long centerShareAmount = 0;
            long userShareAmount = 0;
            foreach (var doneService in item)
            {
                serviceCost += doneService.ServiceCost;
                serviceDiscount += doneService.ServiceDiscount;
                centerDiscount += doneService.CenterDiscount;
                assistantDiscount += doneService.Discount;
                serviceCount += doneService.Count;
                // A done service can list several users, so only the row belonging to the
                // requested assistant is used for the share amounts.
                var userInfo = doneService.DoneServiceUsers.FirstOrDefault(x => x.AssistantId == request.AssistantId);
                // Stored shares are used only when both amounts are present. If either one is
                // null, both shares are recalculated below rather than mixing stored and
                // calculated values.
                if (userInfo?.CenterShareAmount is not null && userInfo?.UserShareAmount is not null)
                {
                    centerShareAmount += userInfo.CenterShareAmount.Value;
                    userShareAmount += userInfo.UserShareAmount.Value;
                    continue;
                }
                // The request is built from the assistant setting plus this done service's own
                // amounts. When the reception is null, the reception date falls back to the done
                // service's creation date.
                var shareAmountResult = await _salaryCalculatorService.CalculateUserAndCenterIncome(new(centerServiceSetting)
                {
                    Paid = doneService.ServiceCost,
                    CenterDiscount = doneService.CenterDiscount,
                    ServiceCount = doneService.Count,
                    ServiceDiscount = doneService.ServiceDiscount,
                    UserDiscount = doneService.Discount,
                    DentalKCost = item.Key.DentalKCost,
                    ProvidingDateTime = doneService.Reception?.ReceptionDate ?? doneService.CreateDate
                });
                centerShareAmount += shareAmountResult.CenterShareAmount;
                // A null assistant share from the calculator adds zero. For example, stored shares
                // of 30000 and 70000 plus a calculated 20000 and null give CenterAmount 50000 and
                // AssistantAmount 70000.
                userShareAmount += shareAmountResult.UserShareAmount ?? 0;
            }

            // The name and CenterServiceId are taken from the group's first done service. The
            // insurance totals sum the reception shares of every done service, so a reception with
            // two done services in the group is counted twice.
            response.Services.Add(new GetAssistantFinancialServiceResponse
            {
                ServiceName = item.First().CenterServiceDetail.ServiceDetail.Title,
                CenterAmount = centerShareAmount,
                AssistantAmount = userShareAmount,
                ServiceCost = serviceCost,
                Count = serviceCount,
                CenterServiceId = item.First().CenterServiceDetailId,
                InsuranceAmount = item.Sum(x => x.Reception.InsuranceShare),
                SupplementInsuranceAmount = item.Sum(x => x.Reception.SupplemetInuranceShareAmount ?? 0),
                Discount = assistantDiscount,
                ServiceDiscount = serviceDiscount,
                CenterDiscount = centerDiscount
            });
        }

        return response;
    }
    /// <summary>
    /// Measures one working period from a list of History entries. It uses the first StartTime
    /// entry and the last EndTime entry and returns the span both as "HH:mm" text and as a
    /// TimeSpan.
    /// </summary>
    private (string, TimeSpan) CalculateWorkTime(List<History> secLog)
    {
        var start = secLog.FirstOrDefault(x => x.LogType == PrilalorLogType.StartTime);
        var end = secLog.LastOrDefault(x => x.LogType == PrilalorLogType.EndTime);
        // When either boundary entry is missing, the result is zero time rather than a partial
        // span.
        if (start is null || end is null)
        {
            return new("00:00",TimeSpan.FromMinutes(0));
        }

        
        // For example, a start at 08:15 and an end at 17:40 give 565 minutes, which is formatted
        // as "09:25".
        TimeSpan timeDifference = end.CreateDate - start.CreateDate;
        TimeSpan time = TimeSpan.FromMinutes(timeDifference.TotalMinutes);

        // Hours come from TotalHours, so spans of a day or more are not wrapped. For example, 26
        // hours 5 minutes prints "26:05".
        return new($"{(int)time.TotalHours:D2}:{time.Minutes:D2}",time);
    }
    /// <summary>
    /// Summarises one secretary's work in the date range. It counts the receptions they created and
    /// the receptions they revoked, and it totals the payments on their non-deleted receptions per
    /// bank.
    /// </summary>
    public async Task<GetSecretaryWorkingSummaryResponse> GetWorkingSummaryAsync(GetDoctorDeliveredServicesReportParams request)
    {
        var centerInfo = _centerService.GetCenterId();

        // This base query is left without a deleted filter because it is shared. The payment query
        // and the created count add their own IsDelete checks, while the revoked count includes
        // deleted receptions.
        var query = _context.Receptions.FilterCenter(centerInfo).FilterByDateTime(request, s => s.ReceptionDate);

        // SelectMany flattens the receptions into their payments. The Bank include is needed so
        // that the grouping below can read the bank's Id and Name.
        var bank = (await query.AsNoTracking()
          .Where(x => !x.IsDelete && x.CreatorId == request.UserId).Include(x => x.ReceptionPayments)
          .Include(x => x.ReceptionPayments)
          .ThenInclude(x => x.Bank)
          .SelectMany(x => x.ReceptionPayments).ToListAsync());

        // Payments are grouped by bank id and name, giving one total per bank; those paid from the
        // patient's account have no bank and form one group with neither.
        var groupedBank = bank.GroupBy(x => new
        {
            Id = x.Bank?.Id,
            Name = x.Bank?.Name
        });

        var response = new GetSecretaryWorkingSummaryResponse
        {
            ReceptionCount = await query.CountAsync(x => !x.IsDelete && x.CreatorId == request.UserId),
            RevokedReceptionCount = await query.CountAsync(x => x.RevokerId == request.UserId),
            ReceivedAmount = groupedBank.Select(x => new BankAmountResponse
            {
                BankName = x.Key.Name,
                TotalReceivedAmount = x.Sum(b => b.Amount)
            }).ToList()
        };
        return response;
    }
    /// <summary>
    /// Returns one detail row per reception in the center, narrowed by secretary, doctor and date.
    /// Rows are ordered by the calendar date of the reception, newest first.
    /// </summary>
    public async Task<DoctorDeliveredServicesReportResponse> GetDoctorDeliveredServicesReportAsync(GetDeliveredServicesReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        // Each loaded reception is passed to the DoctorDeliveredServicesReportDetails constructor,
        // which shapes the row in memory after the query runs.
        return new DoctorDeliveredServicesReportResponse
        {
            Data = (await _context.Receptions.FilterCenter(centerInfo)
                 .FilterSecretary(request.SecretaryId)
                 .FilterDoctors(request.DoctorId)
                 .FilterByDateTime(request, s => s.ReceptionDate)
                 .OrderByDescending(s => s.ReceptionDate.Date)
                 .AsNoTracking().AsSplitQuery()
                 .ToListAsync()).Select(x => new DoctorDeliveredServicesReportDetails(x)).ToList()
        };
    }
    /// <summary>
    /// Exports the same rows that GetDoctorDeliveredServicesReportAsync returns, with a fixed title
    /// and sheet name.
    /// </summary>
    public async Task<MemoryStream> GetDoctorDeliveredServicesReportExportToExcelAsync(GetDeliveredServicesReportParams request)
    {
        var result = await GetDoctorDeliveredServicesReportAsync(request);
        return _documentService.ExportReportToExcel(new ExportToExcelModel<DoctorDeliveredServicesReportDetails>
        {
            Items = result.Data,
            Title = "لیست خدمات ارائه شده پزشک ",
            SheetName = "DoctorDeliveredServicesReport"
        });
    }
    /// <summary>
    /// Lists the requested doctor's receptions with their patient included. Rows are grouped by the
    /// detail object built from each reception, and one key is kept per group.
    /// </summary>
    public async Task<DoctorReceptionSummaryReportResponse> GetDoctorReceptionSummaryReportAsync(GetDoctorWorkSummaryReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();

        // How many rows survive the GroupBy depends on how DoctorReceptionSummaryReportDetails
        // compares for equality. With value equality, receptions that produce identical details
        // collapse into a single row.
        return new DoctorReceptionSummaryReportResponse
        {
            Data = (await _context.Receptions
                 .FilterCenter(centerInfo)
                 .FilterSecretary(request.SecretaryId)
                 .Where(x => x.DoctorId == request.DoctorId).Include(r => r.Patient)
                .FilterByDateTime(request, s => s.ReceptionDate)
                .OrderByDescending(s => s.ReceptionDate.Date)
                .AsNoTracking().AsSplitQuery()
                .ToListAsync()).GroupBy(x => new DoctorReceptionSummaryReportDetails(x))
                .Select(x=> x.Key).ToList()
        };
    }
    /// <summary>
    /// Exports the output of GetDoctorReceptionSummaryReportAsync unchanged.
    /// </summary>
    public async Task<MemoryStream> GetDoctorReceptionSummaryReportExportToExcelAsync(GetDoctorWorkSummaryReportParams request)
    {
        var result = await GetDoctorReceptionSummaryReportAsync(request);
        return _documentService.ExportReportToExcel(new ExportToExcelModel<DoctorReceptionSummaryReportDetails>
        {
            Items = result.Data,
            Title = "لیست پذیرش های ثبت شده برای پزشکان ",
            SheetName = "DoctorReceptionSummaryReportDetails"
        });
    }

    /// <summary>
    /// Builds the daily reception report for the center, separating receptions that include an
    /// endodontic or root canal service from those that do not.
    /// </summary>
    public async Task<GetReceptionDailyReportResponseDto> DailyReceptionReportAsync(GetReceptionReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        // Initialize response object
        var response = new GetReceptionDailyReportResponseDto();

        // Retrieve filtered data
        var query = _context.Receptions
            .FilterCenter(centerInfo)
            .FilterByDateTime(request, s => s.ReceptionDate.Date)
            .AsNoTracking();

        // All receptions in the date range are loaded before the filled-resume filter is applied,
        // so that filter runs in memory and not in SQL.
        var result = await query.ToListAsync();

        // The predicate given to FilterHasFilledIds checks whether a reception's ServiceInfo is
        // present.
        var receptions = result.FilterHasFilledIds(request.HaveFilledResumeIds, x => x.ServiceInfo is not null);

        // The key is true when any tooth on the reception has a service whose id is Endodontics or
        // RootCanalTreatment. This gives at most two groups, and each is projected so that exactly
        // one of its two lists is set and the other is null.
        var groupedReceptions = receptions.GroupBy(r=>r.ToothDetails.Any(t=>t.ToothServices.Any(ts=>ts.ServiceId == (int)AppEnums.BasicServices.Endodontics || ts.ServiceId == (int)AppEnums.BasicServices.RootCanalTreatment)))
                                         .Select(x=>new
                                         {
                                             Endodontic = x.Key == true ? x.ToList() : null,
                                             IsNotEndodontic = x.Key == false ? x.ToList() : null
                                         }).ToList();

        // Map filtered data to response
        if(groupedReceptions.Any(x=>x.Endodontic is not null))
        {
            response.ReceptionRecords = groupedReceptions.Select(r => new ReceptionDailyReportGetResponseDto(r.Endodontic)).ToList();
        }

        if (groupedReceptions.Any(x => x.IsNotEndodontic is not null))
        {
            response.ReceptionRecords = groupedReceptions.Select(r => new ReceptionDailyReportGetResponseDto(r.IsNotEndodontic ?? r.Endodontic)).ToList();
        }

        return response;
    }
    /// <summary>
    /// Lists receptions where the assistant is either the main assistant or one of the selected
    /// assistants. Rows are deduplicated through a GroupBy on the constructed detail response, as
    /// in the doctor summary.
    /// </summary>
    public async Task<AssisatntReceptionSummaryReportResponse> GetAssistantReceptionSummaryReportAsync(GetAssistantWorkSummaryReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        return new AssisatntReceptionSummaryReportResponse
        {
            Data = (await _context.Receptions
                 .FilterCenter(centerInfo)
                 .FilterSecretary(request.SecretaryId)
                 .Where(x => x.AssistantId == request.AssistantId || x.ReceptionAssistantSelected.Any(a => a.AssistantId == request.AssistantId)).Include(r => r.Patient)
                .FilterByDateTime(request, s => s.ReceptionDate.Date)
                .OrderByDescending(s => s.ReceptionDate.Date)
                .AsNoTracking().AsSplitQuery()
                .ToListAsync()).GroupBy(x => new AssistantReceptionSummaryReportDetailsResponse(x))
                .Select(x => x.Key).ToList()
        };
    }

    /// <summary>
    /// Exports the output of GetAssistantReceptionSummaryReportAsync unchanged, to a sheet named
    /// Sheet1.
    /// </summary>
    public async Task<MemoryStream> GetAssistantReceptionSummaryReportExportToExcelAsync(GetAssistantWorkSummaryReportParams request)
    {
        var result = await GetAssistantReceptionSummaryReportAsync(request);
        return _documentService.ExportReportToExcel(new ExportToExcelModel<AssistantReceptionSummaryReportDetailsResponse>
        {
            Items = result.Data,
            Title = "گزارش سهم پزشک از خدمات دستیاران ",
            SheetName = "Sheet1"
        });
    }

    /// <summary>
    /// Returns one AssistantDeliveredServicesReportDetails row per reception, filtered by center,
    /// secretary, doctor and date. The rows are ordered newest date first.
    /// </summary>
    public async Task<AssistantDeliveredServicesReportResponse> GetAssistantDeliveredServicesReportAsync(GetAssistantDeliveredServicesReportParams request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var centerInfo = _centerService.GetCenterId();
        return new AssistantDeliveredServicesReportResponse
        {
            Data = (await _context.Receptions.FilterCenter(centerInfo)
                 .FilterSecretary(request.SecretaryId)
                 .FilterDoctors(request.DoctorId)
                 .FilterByDateTime(request, s => s.ReceptionDate)
                 .OrderByDescending(s => s.ReceptionDate.Date)
                 .AsNoTracking().AsSplitQuery()
                 .ToListAsync()).Select(x => new AssistantDeliveredServicesReportDetails(x)).ToList()
        };
    }

    /// <summary>
    /// Exports the rows returned by GetAssistantDeliveredServicesReportAsync, so its content
    /// follows that assistant delivered-services report.
    /// </summary>
    public async Task<MemoryStream> GetDoctorFinancialAmountReportExportToExcelAsync(GetAssistantDeliveredServicesReportParams request)
    {
        var result = await GetAssistantDeliveredServicesReportAsync(request);
        return _documentService.ExportReportToExcel(new ExportToExcelModel<AssistantDeliveredServicesReportDetails>
        {
            Items = result.Data,
            Title = "گزارش سهم کارکنان ",
            SheetName = "Sheet1"
        });
    }
}
