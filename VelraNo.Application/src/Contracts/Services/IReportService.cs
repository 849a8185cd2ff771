/*
 * Declares the reporting contract. Many reports come as a family sharing one parameter type: a
 * paged call, an unpaged call returning the rows as IEnumerable, and an export returning a
 * MemoryStream. Two members return IQueryable for callers to compose further. The rest cover
 * summaries, dashboards, salaries, banks, warehouse and device usage.
 */
using VelraNo.Application.DTOs.Responses.Report;
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Requests.AsssistantSalary;
using VelraNo.Application.DTOs.Responses.AssistantSalary;

namespace VelraNo.Application.Contracts.Services;

public interface IReportService
{
    /// <summary>
    /// Takes a base query and returns one of the same element type, so the caller chooses the
    /// source set and can add further operators to the result.
    /// </summary>
    public IQueryable<Reception> GetReceptionReportsQuery(IQueryable<Reception> query, GetReceptionReportParams request);
    
    /// <summary>
    /// This is the paged form. GetReceptionReportsWithoutPaginateAsync returns
    /// ReceptionReportResponse rows without paging. ReceptionReportExportToExcelAsync and
    /// GetReceptionReportExportToExcelAsync both take this parameter type and return a
    /// MemoryStream.
    /// </summary>
    public Task<ReceptionReportPagedList> GetReceptionReportsAsync(GetReceptionReportParams request);

    /// <summary>
    /// The insurance and supplementary insurance reports also take the reception report parameters,
    /// and each returns its own list DTO.
    /// </summary>
    public Task<InsuranceReportsListResponseDto> GetInsuranceReports(GetReceptionReportParams request);
    
    public Task<SupplementaryInsuranceReportsListResponseDto> GetSupplementaryInsuranceReports(GetReceptionReportParams request);
    
    public Task<MemoryStream> ReceptionReportExportToExcelAsync(GetReceptionReportParams request);

    /// <summary>
    /// Unlike GetReceptionReportsQuery, this builds its query from the parameters alone rather than
    /// from a base query passed in. The paged, unpaged, Excel and group done-service reports share
    /// this parameter type.
    /// </summary>
    public IQueryable<DoneService> GetDoneServicesQuery(GetReceptionDoneServicesReportParams request);

    Task<IEnumerable<ReceptionReportResponse>> GetReceptionReportsWithoutPaginateAsync(GetReceptionReportParams request);

    Task<MemoryStream> GetReceptionReportExportToExcelAsync(GetReceptionReportParams request);

    public Task<DoneServicesReportResponsePagedList>
        GetReceptionDoneServicesReportAsync(GetReceptionDoneServicesReportParams request);

    public Task<IEnumerable<DoneServicesReportResponse>> GetReceptionDoneServicesReportWithoutPaginateAsync(GetReceptionDoneServicesReportParams request);

    public Task<MemoryStream> GetReceptionDoneServicesReportToExcelAsync(GetReceptionDoneServicesReportParams request);

    /// <summary>
    /// Used-material reports follow the same trio as done services: a paged call, an unpaged
    /// IEnumerable call and a MemoryStream export, all on GetReceptionUsedMaterialReportParams.
    /// </summary>
    public Task<UsedMaterialReportResponsePagedList>
        GetReceptionUsedMaterialsReportAsync(GetReceptionUsedMaterialReportParams request);

    public Task<IEnumerable<UsedMaterialReportResponse>> GetReceptionUsedMaterialsReportWithoutPaginateAsync(
        GetReceptionUsedMaterialReportParams request);

    public Task<MemoryStream> GetReceptionUsedMaterialsToExcelAsync(
        GetReceptionUsedMaterialReportParams request);

    public Task<SystemSummaryResponse> GetSystemSummaryAsync(GetSystemSummaryParams request);
    /// <summary>
    /// The monthly and daily summaries take the same parameter type and both return a Dictionary
    /// keyed by DateTime. One is declared with the public modifier and the other without, which
    /// makes no difference for interface members.
    /// </summary>
    Task<Dictionary<DateTime, CustomSystemSummaryResponse>> GetMonthlySystemSummaryAsync(GetMonthlySystemSummaryParams request);
    public  Task<Dictionary<DateTime,CustomSystemSummaryResponse>> GetDailySystemSummaryAsync(GetMonthlySystemSummaryParams request);
    
    public Task<GetSecretaryWorkTimeResponse> GetSecretaryWorkTimeReportAsync(GetSecretaryWorkTimeParams request);
    
    /// <summary>
    /// Takes the secretary's id as its own argument, alongside the same parameters as
    /// GetSecretaryWorkTimeReportAsync.
    /// </summary>
    public Task<GetSecretaryRollCallReportResponse> GetSecretaryRollCallReportAsync(int secretaryId, GetSecretaryWorkTimeParams request);
    
    public Task<GetDoctorFinancialAmountWorkTimeResponse> GetDoctorFinancialAmountReportAsync(GetDoctorFinancialAmountWorkTimeParams request);

    public Task<GetAssistantFinancialAmountReportResponse> GetAssistantFinancialAmountReportAsync(
        GetAssistantFinancialReportParams request);
    
    public Task<GetSecretaryWorkingSummaryResponse> GetWorkingSummaryAsync(GetDoctorDeliveredServicesReportParams request);
    
    public Task<DoctorDeliveredServicesReportResponse> GetDoctorDeliveredServicesReportAsync(GetDeliveredServicesReportParams request);
    
    public Task<MemoryStream> GetDoctorDeliveredServicesReportExportToExcelAsync(GetDeliveredServicesReportParams request);
    
    /// <summary>
    /// Shares its response type with GetDoctorReceptionSummaryReport below, but takes
    /// GetDoctorWorkSummaryReportParams.
    /// </summary>
    public Task<DoctorReceptionSummaryReportResponse> GetDoctorReceptionSummaryReportAsync(GetDoctorWorkSummaryReportParams request);
    
    public Task<MemoryStream> GetDoctorReceptionSummaryReportExportToExcelAsync(GetDoctorWorkSummaryReportParams request);

    /// <summary>
    /// One row per doctor of the center's receptions (GetDoctorReportListResponse rows in Data),
    /// unlike the one doctor's reception list above.
    /// </summary>
    public Task<DoctorReceptionSummaryReportResponse> GetDoctorReceptionSummaryReport(GetDoctorReportParams request);

    /// <summary>
    /// One row of totals per insurance (in Totals), unlike GetInsuranceReports' row per reception.
    /// </summary>
    public Task<InsuranceReportsListResponseDto> GetInsuranceReceptionSummaryReport(GetReceptionReportParams request);

    /// <summary>
    /// The users of the current center, each with the role held there.
    /// </summary>
    public Task<IList<GetUserReportResponse>> GetUserReport(GetUserReportParam request);

    /// <summary>
    /// Totals of the daily receipts over the receptions the filters select (payments net of
    /// refunds).
    /// </summary>
    public Task<ReceptionReportMetaData> ReceiptsDailyReportMetaData(ReportFilterDto request);

    /// <summary>
    /// Takes and returns the same types as ReceiptsDailyReportMetaData, so both can be called with
    /// one filter and their results read through the same fields.
    /// </summary>
    public Task<ReceptionReportMetaData> BalanceSheetReportMetaData(ReportFilterDto request);

    /// <summary>
    /// When the daily report was last sent; a day before now when it never was.
    /// </summary>
    public Task<LastSendDailyReportResponse> GetLastSendDailyReportAsync();

    public Task SetLastSendDailyReportAsync(LastSendDailyReportRequest req);
        
    public Task<AssisatntReceptionSummaryReportResponse> GetAssistantReceptionSummaryReportAsync(GetAssistantWorkSummaryReportParams request);
    
    public Task<MemoryStream> GetAssistantReceptionSummaryReportExportToExcelAsync(GetAssistantWorkSummaryReportParams request);
    
    public Task<AssistantDeliveredServicesReportResponse> GetAssistantDeliveredServicesReportAsync(GetAssistantDeliveredServicesReportParams request);

    /// <summary>
    /// One of two overloads of GetDoctorFinancialAmountReportExportToExcelAsync. This one takes
    /// GetAssistantDeliveredServicesReportParams and the other takes
    /// GetDoctorFinancialAmountWorkTimeParams, so the compiler picks by the argument's static type.
    /// </summary>
    public Task<MemoryStream> GetDoctorFinancialAmountReportExportToExcelAsync(GetAssistantDeliveredServicesReportParams request);
    
    public Task<GetPatientReceptionReportResponseDto> GetPatientReceptionReportAsync(GetPatientReceptionReportRequestParams request);

    public Task<MemoryStream> GetPatientReceptionReportExportToExcelAsync(GetPatientReceptionReportRequestParams request);

    public Task<SaleFactorReportResponse> GetSaleFactorReportAsync(GetSaleFactorReportParameters request);

    public Task<BanksReportResponse> GetBankReportAsync(GetBankReportParams request);
    /// <summary>
    /// The warehouse, device-usage and used-or-sale material reports return the shared PagedList
    /// type directly rather than a report-specific paged list. Warehouse and device usage each add
    /// a MemoryStream export on the same parameters.
    /// </summary>
    Task<PagedList<UsedOrSaleMaterialResponse>> GetUsedOrSaleMaterialsReportAsync(GetUsedOrSaleMaterialsReportParams request);
    Task<PagedList<GetWareHouseMaterialDto>> GetWarehouseDrugReportAsync(GetWareHouseMaterialParams request);
    Task<MemoryStream> GetWarehouseDrugReportExportToExcelAsync(GetWareHouseMaterialParams request);
    Task<PagedList<GetServiceDeviceReportDto>> GetDeviceUsageReportAsync(GetDeviceUsageReportParams request);
    Task<MemoryStream> GetDeviceUsageReportExportToExcelAsync(GetDeviceUsageReportParams request);
    Task<ReagentReceptionSummaryReportResponse> GetReagentReportAsync(GetReagentReportParams request);
    Task<MemoryStream> GetDoctorFinancialAmountReportExportToExcelAsync(GetDoctorFinancialAmountWorkTimeParams request);
    
    Task<GetReceptionReportForPrintResponse> GetReceptionReportForPrintAsync(GetReceptionReportParams request);

    public Task<GetFinancialReportByDepartmentsResponse>
        GetFinancialReportByDepartmentsAsync(GetFinancialReportByDepartmentParams request);
        
    public Task<MemoryStream> GetFinancialReportByDepartmentsExportToExcelAsync(GetFinancialReportByDepartmentParams request);
    
    public Task<GetDoneServiceGroupReportResponse> GetReceptionDoneServicesGroupReportAsync(GetReceptionDoneServicesReportParams request);

    public Task<GetReceptionDailyReportResponseDto> DailyReceptionReportAsync(GetReceptionReportParams request);
    
    Task<MemoryStream> GetBankReportExportToExcelAsync(GetBankReportParams request);
    
    Task<GetAssistantSalaryResponse> GetAssistantSalarySummaryAsync(GetAssistantSalarySummaryRequest request);

    Task<MemoryStream> GetAssistantSalarySummaryExportToExcelAsync(GetAssistantSalarySummaryRequest request);
    
    Task<ComprehensiveReportResponse> GetCenterComprehensiveReportAsync(GetComprehensiveReportResponseParams request);
    
    /// <summary>
    /// Both salary parameter types are written with their namespace path from DTOs.Requests.
    /// </summary>
    public Task<GetDoctorMonthlyWorkReportResponse> GetDoctorMonthlyReportAsync(DTOs.Requests.DoctorSalary.GetDoctorSalaryParams parameters);
    
    public Task<GetAssistantMonthlyWorkReportResponse> GetAssistantMonthlyReportAsync(DTOs.Requests.AsssistantSalary.GetAssistantSalaryParams parameters);
    
    /// <summary>
    /// Parameterless overload. The other GetDashboardAdminStatsAsync returns the same type but
    /// takes a request DTO and a CancellationToken, the only CancellationToken among these members.
    /// </summary>
    public Task<GetDashboardAdminStatsDto> GetDashboardAdminStatsAsync();
    
    public Task<ReceptionShiftReportPagedList> GetReceptionShiftReportAsync(GetReceptionShiftReportParams request);

    public Task<List<GetDoctorSaleFactorReportResponse>> GetDoctorSaleFactorReport(GetSaleFactorReportParameters request);

    /// <summary>
    /// Receptions counted by whether the patient came (present) or not (absent).
    /// </summary>
    public Task<List<GetReceptionResultReportResponseDto>> GetReceptionResultStatusReport(GetReceptionResultReportParams request, BaseCenterDto centerInfo);

    /// <summary>
    /// Both bank rule reports take the center info as a separate BaseCenterDto and return the same
    /// response list, though each has its own request type.
    /// </summary>
    public Task<List<GetCenterBankAccountRulesReportResponse>> GetCenterBankAccountRulesReport(GetCenterBankAccountRulesReportRequest request, BaseCenterDto centerInfo);

    public Task<List<GetCenterBankAccountRulesReportResponse>> GetCenterBankCardRulesReport(GetCenterBankCardRulesReportRequest request, BaseCenterDto centerInfo);

    /// <summary>
    /// Receptions counted and their payments summed per doctor and the user who registered them.
    /// </summary>
    public Task<GetReceptionDailyReportResponseDto> GetReceptionDailyReport(GetReceptionReportParams request);

    /// <summary>
    /// The logged-in user's shift: the totals of the receptions they registered, their new patients,
    /// receptions per doctor, services done and the time between their start and end logs.
    /// </summary>
    public Task<GetSecretaryWorkTimeResponse> GetSecretaryWorkTimeAsync(GetSecretaryWorkTimeParams request);

    /// <summary>
    /// The admin's dashboard of the center's SMS credit and its users: licensed, active and with
    /// login access.
    /// </summary>
    public Task<GetDashboardAdminStatsDto> GetDashboardAdminStatsAsync(GetDashboardAdminSmsCreditRequestDto request, CancellationToken cancellationToken);
}
