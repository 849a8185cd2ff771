/*
 * Builds reception, insurance, done-service and used-material reports by filtering
 * ApplicationDbContext sets with optional WhereIf criteria and projecting rows through
 * AutoMapper's ProjectTo. The paged methods share one scheme. When UseExcelPaginate is set and
 * SortBy is "id", a keyset page of rows below LastId is fetched and no total is counted. Otherwise
 * TotalCount is computed first and the matching rows are then loaded without Skip or Take. Some
 * aggregates are grouped in the database and others are computed in memory after a load. Excel
 * exports pass either loaded items or an unexecuted query to _documentService.
 */
using System.Collections.Generic;
using DNTPersianUtils.Core;
using LicenseManager.Services.Services;
using Microsoft.AspNetCore.Http;
using System.Web;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.License;
using AutoMapper.QueryableExtensions;
using VelraNo.Application.Models;

namespace VelraNo.Infrastructure.Services;

public partial class ReportService : IReportService, IScopedDependency
{
    private readonly ApplicationDbContext _context;
    private readonly IMapper _mapper;


    private readonly ISmsService _smsService;
    private readonly ILicenseService _licenseService;
    private readonly IUserService _userService;
    private readonly IDocumentService _documentService;
    private readonly ICenterService _centerService;
    private readonly IVelraNoLicenseService _velraNoLicenseService;
    private readonly ICenterSettingService _centerSettingService;
    private readonly ISalaryCalculatorService _salaryCalculatorService;
    private readonly JalaliCalender _jalaliCalender;
    private readonly IServiceDetailService _serviceDetailService;
    /// <summary>
    /// The constructor only stores each injected dependency and does no work of its own.
    /// </summary>
    public ReportService(ApplicationDbContext context, IMapper mapper, ISmsService smsService, ILicenseService licenseService, IUserService userService, IDocumentService documentService, ICenterService centerService, IVelraNoLicenseService velraNoLicenseService, ICenterSettingService centerSettingService, ISalaryCalculatorService salaryCalculatorService, JalaliCalender jalaliCalender, IServiceDetailService serviceDetailService)
    {
        _context = context;
        _mapper = mapper;
        _smsService = smsService;
        _licenseService = licenseService;
        _userService = userService;
        _documentService = documentService;
        _centerService = centerService;
        _velraNoLicenseService = velraNoLicenseService;
        _centerSettingService = centerSettingService;
        _salaryCalculatorService = salaryCalculatorService;
        _jalaliCalender = jalaliCalender;
        _serviceDetailService = serviceDetailService;
    }



    #region Reception

    /// <summary>
    /// Returns reception rows, metadata over the whole filtered set, and patient-type lists for the
    /// report's defaults. A filter applies only when its parameter is set: a positive id, a
    /// non-blank string, PaymentType "0" (Balance above zero) or PaymentType "1" (Balance zero or
    /// below). DoctorId equal to 0 restricts the rows to receptions that have an ExternalDoctorId.
    /// </summary>
    public async Task<ReceptionReportPagedList> GetReceptionReportsAsync(GetReceptionReportParams request)
    {
        // The result starts empty with a count of 0. The keyset branch never sets TotalCount, so
        // it returns 0 there.
        var result = new ReceptionReportPagedList(new List<ReceptionReportResponse>(), 0, request.CurrentPage, request.PageSize);
        var query = _context.Receptions
            .Where(r => r.CreateDate >= request.From && r.CreateDate <= request.UpTo && !r.IsTemporary)
            .WhereIf(request.PatientId > 0, r => r.PatientId == request.PatientId)
            .WhereIf(request.DoctorId > 0, r => r.DoctorId == request.DoctorId)
            .WhereIf(request.InsuranceId > 0, r => r.InsuranceId == request.InsuranceId)
            .WhereIf(request.SupplementaryInsuranceId > 0, r => r.DoneServices.Select(ds => ds.Reception.SupplementInsuranceId).Any(q => q == request.SupplementaryInsuranceId))
            .WhereIf(!string.IsNullOrWhiteSpace(request.DoctorUserName), r => r.Doctor.User.UserName == request.DoctorUserName)
            .WhereIf(!string.IsNullOrWhiteSpace(request.DoctorType), r => request.DoctorType == DoctorType.Referrer ? r.ExternalDoctorId != null : r.DoctorId != null)
            .WhereIf(request.PaymentType == "0", r => r.Balance > 0)
            .WhereIf(request.PaymentType == "1", r => r.Balance <= 0)
            .WhereIf(request.DoctorId == 0, r => r.ExternalDoctorId != null);

        // default data
        var patientsTypes = query.Select(r => r.Patient.PatientType).Distinct().ToList();
        // Prefers the first distinct type that does not start with "حضوری", then any type, then an
        // empty string. Example: types ["حضوری", "بیمه X"] give "بیمه X", only ["حضوری"] gives
        // "حضوری", and no rows give "". With several candidates the winner depends on database
        // order, since no OrderBy is applied.
        var defaultPatientType = patientsTypes.FirstOrDefault(q => !q.StartsWith("حضوری")) ??
                         patientsTypes.FirstOrDefault() ?? "";
        // Lists every PatientTypes row whose title does not start with "حضوری", independent of the
        // request filters.
        var patientTypes = await _context.PatientTypes.Where(q => !q.Title.StartsWith("حضوری")).Select(q => new ReceptionReportResponse.PatientTypeDto{Id = q.Id, Title = q.Title}).ToListAsync();
        result.PatientTypes = patientTypes;

        // This is still an unexecuted query; nothing runs until CountAsync or ToListAsync is
        // awaited.
        var reportQuery = query.ProjectTo<ReceptionReportResponse>(_mapper.ConfigurationProvider);

        // SortBy must be non-null whenever UseExcelPaginate is true, because ToLower is called on
        // it. When UseExcelPaginate is false, SortBy is not evaluated.
        if (request.UseExcelPaginate && request.SortBy.ToLower() == "id")
        {
            // Example: LastId 500 and PageSize 100 return up to 100 rows with Id below 500. A null
            // or non-positive LastId adds no bound, so the first page is taken.
            reportQuery = reportQuery.WhereIf(request.LastId.HasValue && request.LastId.Value > 0, r => r.Id < request.LastId.Value)
                .Take(request.PageSize);
            result.CurrentPage = request.CurrentPage;
            result.PageSize = request.PageSize;
        }
        else
        {
            // This branch applies no Skip or Take, so Items receives every matching row along with
            // the count.
            result.TotalCount = await reportQuery.CountAsync();
        }

        result.Items = await reportQuery.ToListAsync();
        // Metadata is built from the filtered reception query, not from the page, so its totals
        // cover every matching reception regardless of paging.
        result.MetaData = await ReceptionReports(query);
        result.DefaultPatientType = defaultPatientType;
        return result;
    }

    /// <summary>
    /// Loads each reception's id, patient type, insurance, summed PatientShare and non-deleted
    /// payments with bank name into memory. It then derives payment, amount and patient-type
    /// figures from that single list.
    /// </summary>
    private async Task<ReceptionReportMetaData> ReceptionReports(IQueryable<Reception> query)
    {
        var receptionQueryResult = await query
            .Include(r => r.Patient)
            .Include(r => r.Invoices)
            .Include(r => r.Clinic)
            .Include(r => r.ReceptionPayments)
            .Include(r => r.DoneServices)
            .ThenInclude(r => r.CenterServiceDetail)
            .ThenInclude(r => r.ServiceDetail)
            .Select(r => new
            {
                r.Id,
                r.Patient.PatientType,
                r.InsuranceId,
                PayableAmounts = r.DoneServices.Sum(q => q.PatientShare),
                Payments = r.ReceptionPayments.Where(q => !q.IsDelete).Select(p => new
                {
                    p.Amount,
                    p.BankId,
                    BankName = p.Bank.Name
                })
            }).ToListAsync();

        var result = new ReceptionReportMetaData();

        #region Payments

        // Flattens the payments of all loaded receptions into one list so they can be grouped and
        // totalled together.
        var payments = receptionQueryResult.SelectMany(q => q.Payments).ToList();

        result.Payments = GroupByBank(payments);

        // This total equals the sum of the bank groups. Example: 200 and 300 at bank A plus 500
        // without a bank give groups of 500 and 500 and a total of 1000.
        result.TotalPayments = payments.Sum(x => x.Amount);

        #endregion

        #region PayableAmount

        // TotalAmount sums the patient shares of done services, which is separate from what was
        // actually paid.
        result.TotalAmount = receptionQueryResult.Sum(q => q.PayableAmounts);

        #endregion

        #region PatientCounts

        result.PatientTypes = new List<ReceptionReportMetaData.PatientTypeCount>();
        // With no receptions, PatientTypes stays an empty list.
        if (receptionQueryResult.Any())
        {
            {
                // The first row pairs the overall count with the count of types starting with
                // "حضوری". Example: 10 receptions of which 4 are in-person give Total 10 and Cash
                // 4.
                result.PatientTypes.Add(new ReceptionReportMetaData.PatientTypeCount
                {
                    TotalTitle = "کل",
                    Total = receptionQueryResult.Count,
                    CashTitle = "حضوری",
                    Cash = receptionQueryResult.Count(r => r.PatientType.StartsWith("حضوری"))
                });
            }

            if (receptionQueryResult.Any(r => !r.PatientType.StartsWith("حضوری")))
            {
                // Adds one row per other patient type. Total repeats the count of all non-"حضوری"
                // receptions in each row, while Cash is that type's own count. Example: 6 such
                // receptions split 4 and 2 give two rows, each with Total 6, and Cash values of 4
                // and 2. CashTitle removes every "بیمه " occurrence from the type.
                foreach (var data in receptionQueryResult.Where(r => !r.PatientType.StartsWith("حضوری"))
                             .GroupBy(r => r.PatientType))
                {
                    result.PatientTypes.Add(new ReceptionReportMetaData.PatientTypeCount
                    {
                        TotalTitle = "مجموع بیمه",
                        Total = receptionQueryResult.Count(r => !r.PatientType.StartsWith("حضوری")),
                        CashTitle = data.Key.Replace("بیمه ", string.Empty),
                        Cash = receptionQueryResult.Count(r => r.PatientType == data.Key)
                    });
                }
            }
        }

        #endregion

        return result;
    }

    /// <summary>
    /// Takes dynamic items because the payments are anonymous-typed. Groups by the BankId and
    /// BankName pair, so payments with no bank fall together under "حساب بیمار". Each Amount is
    /// cast to long before summing.
    /// </summary>
    private List<ReceptionPaymentsForReportResponse> GroupByBank(IEnumerable<dynamic> source)
    {
        return source
            .GroupBy(x => new { x.BankId, x.BankName })
            .Select(g => new ReceptionPaymentsForReportResponse
            {
                BankId = g.Key.BankId,
                BankName = g.Key.BankName ?? "حساب بیمار",
                Amount = g.Sum(x => (long)x.Amount)
            })
            .ToList();
    }

    /// <summary>
    /// Lists non-temporary insured receptions in the date range that have at least one done
    /// service, with no paging. TotalCount is simply the loaded count. Here DoctorId equal to 0
    /// keeps only receptions without an ExternalDoctorId.
    /// </summary>
    public async Task<InsuranceReportsListResponseDto> GetInsuranceReports(GetReceptionReportParams request)
    {
        // The figures are those of the insured reception's done services.
        var query = _context.Receptions
            .Where(r => r.CreateDate >= request.From && r.CreateDate <= request.UpTo && !r.IsTemporary && r.InsuranceId != null && r.DoneServices.Any())
            .WhereIf(request.PatientId > 0, r => r.PatientId == request.PatientId)
            .WhereIf(request.DoctorId > 0, r => r.DoctorId == request.DoctorId)
            .WhereIf(!string.IsNullOrWhiteSpace(request.DoctorUserName), r => r.Doctor.User.UserName == request.DoctorUserName)
            .WhereIf(!string.IsNullOrWhiteSpace(request.DoctorType), r => request.DoctorType == DoctorType.Referrer ? r.ExternalDoctorId != null : r.DoctorId != null)
            .WhereIf(request.PaymentType == "0", r => r.Balance > 0)
            .WhereIf(request.PaymentType == "1", r => r.Balance <= 0)
            .WhereIf(request.DoctorId == 0, r => r.ExternalDoctorId == null);

        if (request.InsuranceId > 0)
        {
            query = query.Where(r => r.InsuranceId == request.InsuranceId);
        }

        if (request.CompanyId > 0)
        {
            // The company filter goes through the reception's Insurance navigation, so it matches
            // any insurance belonging to that company.
            query = query.Where(r => r.Insurance.CompanyId == request.CompanyId);
        }


        // Each figure is summed over the reception's done services in the database. Example:
        // services of Count 2 at UnitCost 100 and Count 1 at UnitCost 50 give an InsuranceBaseRate
        // of 250. The contract rates add the share to its contract discount. The supplementary
        // base rate is 0 when SupplementInsuranceId is null. ReceptionNo falls back to 0 and
        // NationalNo falls back to PassportNo.
        var result = await query
                .Select(r => new InsuranceReportsListResponseDto.InsuranceReportResponseDto
                {
                    Id = r.Id,
                    ReceptionNo = r.CustomId ?? 0,
                    CreationDate = r.CreateDate,
                    PatientName = r.Patient.User.FirstName + " " + r.Patient.User.LastName,
                    NationalNo = r.Patient.User.NationalCode ?? r.Patient.PassportNo,
                    InsuranceService = r.DoneServices.Sum(a => a.ServiceCost),
                    InsuranceBaseRate = r.DoneServices.Sum(a => a.Count * a.UnitCost),
                    InsuranceContractRate = r.DoneServices.Sum(a => a.InsuranceShareAmount + a.InsuranceContractDiscount),
                    CenterDiscount = r.DoneServices.Sum(a => a.CenterDiscount),
                    InsuranceShare = r.DoneServices.Sum(a => a.InsuranceShareAmount),
                    PatientShare = r.DoneServices.Sum(a => a.PatientShare),
                    SupplementaryInsuranceBaseRate = r.SupplementInsuranceId == null ? 0 : r.DoneServices.Sum(a => a.Count * a.UnitCost),
                    SupplementaryInsuranceContractRate = r.DoneServices.Sum(a => a.SupplementInsuranceShareAmount + a.SupplementInsuranceContractDiscount),
                    SupplementaryInsuranceShare = r.DoneServices.Sum(a => a.SupplementInsuranceShareAmount),
                })
            .ToListAsync();

        return new InsuranceReportsListResponseDto
        {
            Items = result,
            TotalCount = result.Count
        };
    }

    /// <summary>
    /// Loads every matching reception as an export row without paging, then builds the workbook
    /// through the synchronous ExportReportToExcel.
    /// </summary>
    public async Task<MemoryStream> ReceptionReportExportToExcelAsync(GetReceptionReportParams request)
    {
        var items = await GetReceptionReportsQuery(request).ProjectTo<ReceptionReportExportResponse>(_mapper.ConfigurationProvider).ToListAsync();

        return _documentService.ExportReportToExcel(new ExportToExcelModel<ReceptionReportExportResponse>
        {
            Items = items,
            SheetName = "Sheet1",
            Title = "خدمات مرکز"
        });
    }

    /// <summary>
    /// Uses the same query as the exports, projected to the response type, with no paging or
    /// metadata.
    /// </summary>
    public async Task<IEnumerable<ReceptionReportResponse>> GetReceptionReportsWithoutPaginateAsync(GetReceptionReportParams request)
    {
        return await GetReceptionReportsQuery(request).ProjectTo<ReceptionReportResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<MemoryStream> GetReceptionReportExportToExcelAsync(GetReceptionReportParams request)
    {
        var query = GetReceptionReportsQuery(request);

        var items = query.ToList();

        // Passes the query itself, typed by entity and export model, so ExportReportToExcelAsync
        // performs the read.
        return await _documentService.ExportReportToExcelAsync<Reception, ExportReceptionReportModel>(
            query,
            new()
            {
                SheetName = "Receptions",
                Title = "گزارش پذیرش"
            });
    }

    #endregion

    #region DoneServices

    /// <summary>
    /// Applies the same keyset-or-count paging scheme to done services, and adds per-reception
    /// totals alongside the rows.
    /// </summary>
    public async Task<DoneServicesReportResponsePagedList> GetReceptionDoneServicesReportAsync(GetReceptionDoneServicesReportParams request)
    {
        var result = new DoneServicesReportResponsePagedList(new List<DoneServicesReportResponse>(), 0, request.CurrentPage, request.PageSize);
        var query = GetDoneServicesQuery(request);

        var totalQuery = query.ProjectTo<DoneServicesReportResponse>(_mapper.ConfigurationProvider);
        if (request.UseExcelPaginate && request.SortBy.ToLower() == "id")
        {
            totalQuery = totalQuery.WhereIf(request.LastId.HasValue && request.LastId.Value > 0, r => r.Id < request.LastId.Value)
                .Take(request.PageSize);
            result.CurrentPage = request.CurrentPage;
            result.PageSize = request.PageSize;
        }
        else
        {
            result.TotalCount = await totalQuery.CountAsync();
        }

        result.Items = await totalQuery.ToListAsync();
        // Rebuilds the filter and groups the done services by reception in the database, giving
        // one totals row per reception. Example: 5 done services across 2 receptions produce 2 Sum
        // entries.
        result.Sum = await GetDoneServicesQuery(request).GroupBy(ds => ds.Reception.Id).Select(
            x => new DoneServicesReportResponse.QueryResult
            {
                ServiceCost = x.Sum(q => q.ServiceCost),
                ServiceDiscount = x.Sum(q => q.ServiceDiscount),
                CenterDiscount = x.Sum(q => q.CenterDiscount),
                Discount = x.Sum(q => q.Discount),
                InsuranceContractDiscount = x.Sum(q => q.InsuranceContractDiscount),
                SupplementInsuranceContractDiscount = x.Sum(q => q.SupplementInsuranceContractDiscount),
                SupplementInsuranceShareAmount = x.Sum(q => q.SupplementInsuranceShareAmount),
                InsuranceShareAmount = x.Sum(q => q.InsuranceShareAmount),
                PatientShare = x.Sum(q => q.PatientShare),
                DiffAmount = x.Sum(q => q.DiffAmount)
            }).ToListAsync();
        // Count is therefore the number of receptions, not the number of done services.
        result.Count = result.Sum.Count();

        return result;
    }

    /// <summary>
    /// Loads the matching done services with their group navigation into memory and groups them by
    /// GroupId. Each row counts the services in one group and sums their amounts.
    /// </summary>
    public async Task<GetDoneServiceGroupReportResponse> GetReceptionDoneServicesGroupReportAsync(GetReceptionDoneServicesReportParams request)
    {
        var query = await GetDoneServicesQuery(request).Include(x => x.CenterServiceDetail.ServiceDetail.ServiceDetailGroup).ToListAsync();

        var group = query.GroupBy(x => x.CenterServiceDetail.ServiceDetail.GroupId).ToList();

        var result = new GetDoneServiceGroupReportResponse()
        {
            List = new List<GetDoneServiceGroupReportResponse.ListDto>(group.Count)
        };
        foreach (var item in group)
        {
            // The first service in the whole list with the group's key supplies the group name. A
            // missing name falls back to "بدون گروه".
            var groupName = query.First(x => x.CenterServiceDetail?.ServiceDetail?.GroupId == item.Key);

            var add = new GetDoneServiceGroupReportResponse.ListDto
            {
                Count = item.Count(),
                ServiceGroupName = groupName?.CenterServiceDetail?.ServiceDetail?.ServiceDetailGroup?.Name ?? "بدون گروه",
                ServiceCost = item.Sum(x => x.ServiceCost),
                ServiceDiscount = item.Sum(x => x.ServiceDiscount),
                CenterDiscount = item.Sum(x => x.CenterDiscount),
                Discount = item.Sum(x => x.Discount),
                InsuranceContractDiscount = item.Sum(x => x.InsuranceContractDiscount),
                SupplementInsuranceContractDiscount = item.Sum(x => x.SupplementInsuranceContractDiscount),
                SupplementInsuranceShareAmount = item.Sum(x => x.SupplementInsuranceShareAmount),
                InsuranceShareAmount = item.Sum(x => x.InsuranceShareAmount),
                PatientShare = item.Sum(x => x.PatientShare),
                DiffAmount = item.Sum(x => x.DiffAmount)
            };
            result.List.Add(add);
        }

        return result;
    }

    /// <summary>
    /// Projects every matching done service without paging.
    /// </summary>
    public async Task<IEnumerable<DoneServicesReportResponse>> GetReceptionDoneServicesReportWithoutPaginateAsync(GetReceptionDoneServicesReportParams request)
    {
        return await GetDoneServicesQuery(request).ProjectTo<DoneServicesReportResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<MemoryStream> GetReceptionDoneServicesReportToExcelAsync(GetReceptionDoneServicesReportParams request)
    {
        var items = GetDoneServicesQuery(request);

        // The unexecuted query is handed over, so ExportReportToExcelAsync reads the rows itself.
        return await _documentService.ExportReportToExcelAsync<DoneService, ExportReceptionDoneServicesModel>(items,
            new()
            {
                SheetName = "DoneServices",
                Title = "گزارش خدمات"
            });
    }

    #endregion

    #region UsedMaterialServices

    /// <summary>
    /// Pages used materials with the same keyset-or-count scheme, but attaches no sums or metadata.
    /// </summary>
    public async Task<UsedMaterialReportResponsePagedList> GetReceptionUsedMaterialsReportAsync(GetReceptionUsedMaterialReportParams request)
    {
        var result = new UsedMaterialReportResponsePagedList(new List<UsedMaterialReportResponse>(), 0, request.CurrentPage, request.PageSize);
        var query = GetUsedMaterialsQuery(request);

        var totalQuery = query.ProjectTo<UsedMaterialReportResponse>(_mapper.ConfigurationProvider);

        if (request.UseExcelPaginate && request.SortBy.ToLower() == "id")
        {
            totalQuery = totalQuery.WhereIf(request.LastId.HasValue && request.LastId.Value > 0, r => r.Id < request.LastId.Value)
                .Take(request.PageSize);
            result.CurrentPage = request.CurrentPage;
            result.PageSize = request.PageSize;
        }
        else
        {
            result.TotalCount = await totalQuery.CountAsync();
        }

        result.Items = await totalQuery.ToListAsync();

        return result;
    }

    public async Task<IEnumerable<UsedMaterialReportResponse>> GetReceptionUsedMaterialsReportWithoutPaginateAsync(GetReceptionUsedMaterialReportParams request)
    {
        return await GetUsedMaterialsQuery(request).ProjectTo<UsedMaterialReportResponse>(_mapper.ConfigurationProvider).ToListAsync();
    }

    public async Task<MemoryStream> GetReceptionUsedMaterialsToExcelAsync(GetReceptionUsedMaterialReportParams request)
    {
        // Reuses the unpaged projection. An empty result raises BadRequestException, so no empty
        // workbook is produced.
        var items = await GetReceptionUsedMaterialsReportWithoutPaginateAsync(request);
        if (items == null || !items.Any())
        {
            throw new BadRequestException("اطلاعاتی جهت گزارش گیری یافت نشد");
        }

        // Maps the response rows to the export model before the workbook is built.
        var outputResult = _mapper.Map<List<ExportUsedMaterialReportModel>>(items);

        return _documentService.ExportReportToExcel(new ExportToExcelModel<ExportUsedMaterialReportModel>
        {
            Items = outputResult,
            SheetName = "UsedMaterials",
            Title = "گزارش مواد مصرفی"
        });
    }

    #endregion

    #region SystemSummary
    #endregion
}
