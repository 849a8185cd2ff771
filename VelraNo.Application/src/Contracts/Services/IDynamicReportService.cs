using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// Every report takes a year plus a settingId. DoctorMonthlyReportAsync also takes a month.
/// </summary>
public interface IDynamicReportService
{
    Task<DynamicReportResponse> CenterIncomeStatementAsync(int year, int settingId);
    Task<DynamicReportResponse> SubsidyBreakdownReportAsync(int year, int settingId);
    /// <summary>
    /// The centre income table of a Jalali year: one row per service with the setting's leaf sums,
    /// then a total row.
    /// </summary>
    Task<DynamicReportResponse> DynamicReportCenterIncomeAsync(int settingId, int year);
    Task CreateAsync(UpdateDynamicReportDto request);
    /// <summary>
    /// Reads by DynamicReportType rather than by an id, while CreateAsync takes the update DTO.
    /// </summary>
    Task<UpdateDynamicReportDto> GetAsync(DynamicReportType reportType);
    Task<DynamicReportResponse> ReceptionBreakdownReportAsync(int year, int settingId);
    Task<DynamicReportResponse> DoctorMonthlyReportAsync(int year, int month, int settingId);
    Task<DynamicReportResponse> DoctorSalariesReportAsync(int year, int settingId);
    Task<DynamicReportResponse> CenterIncomeDetailStatementAsync(int year, int settingId);
    Task<DynamicReportResponse> ParamedicDoctorSalariesReportAsync(int year, int settingId);
    /// <summary>
    /// One row per doctor of the setting, the month's receptions summed per setting column, then
    /// a total row.
    /// </summary>
    Task<DynamicReportResponse> SecondServiceSendToQuadruple(int settingId, int year, int month);
    Task<DynamicReportResponse> DoctorSalaryReportAsync(int year, int settingId);
    Task<DynamicReportResponse> GetDynamicSalaryReportAsync(byte settingId, int year = 1404);
}
