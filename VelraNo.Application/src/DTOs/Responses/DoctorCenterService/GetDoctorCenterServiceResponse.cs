/*
 * Carries one of a doctor's center services for listing: the service detail's names, codes,
 * amount, VAT and status texts, and the doctor's and the center's share settings. The shares come
 * as an amount and a percent, some split by holiday, morning, evening and night. Most are
 * nullable, so an unset share stays distinct from zero. A second, DrCenterServiceDetail-prefixed
 * set carries the same kinds of amount and percent for each time of day.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorCenterService;

public class GetDoctorCenterServiceResponse
{
    public string ServiceName { get; set; }
    public string ServiceDetailNationalCode { get; set; }
    public int Id { get; set; }
    public decimal? DoctorFinancialPercent { get; set; }
    public long? DoctorFinancialAmount { get; set; }
    public decimal? CenterFinancialPercent { get; set; }
    /// <summary>
    /// The holiday, morning, evening and night percents are int?, so they hold whole percents only,
    /// unlike the decimal? DoctorFinancialPercent. For example, 12.5 fits DoctorFinancialPercent
    /// but not these.
    /// </summary>
    public int? HolidayDoctorFinancialPercent { get; set; }
    public long? MorningDoctorFinancialAmount { get; set; }
    public int? MorningDoctorFinancialPercent { get; set; }
    public int? EveningDoctorFinancialPercent { get; set; }
    public long? EveningDoctorFinancialAmount { get; set; }
    public long? NightDoctorFinancialAmount { get; set; }
    public int? NightDoctorFinancialPercent { get; set; }
    /// <summary>
    /// Unlike the other percents, CalculationBasisPercent is not nullable, so an unset value reads
    /// as 0.
    /// </summary>
    public decimal CalculationBasisPercent { get; set; }
    public int ServiceDetailId { get; set; }
    public int? ServiceDetailCustomId { get; set; }
    public string ServiceDetailCustomName { get; set; }
    /// <summary>
    /// AutoAdd is text here. IsDoctorAutoAddCenterService is a separate bool.
    /// </summary>
    public string AutoAdd { get; set; }
    public string ServiceDetailShortName { get; set; }
    public string ServiceDetailCode { get; set; }
    public long ServiceDetailAmount { get; set; }
    public decimal? ServiceDetailVat { get; set; }
    public string ServicesDetailStatusType { get; set; }
    public string ServicesDetailReleaseStatusType { get; set; }
    public long? DrCenterServiceDetailFinancialAmount { get; set; }
    public decimal? DrCenterServiceDetailFinancialPercent { get; set; }
    public long? DrCenterServiceDetailHolidayFinancialAmount { get; set; }
    public int? DrCenterServiceDetailHolidayFinancialPercent { get; set; }
    public long? DrCenterServiceDetailMorningFinancialAmount { get; set; }
    public int? DrCenterServiceDetailMorningFinancialPercent { get; set; }
    public long? DrCenterServiceDetailEveningFinancialAmount { get; set; }
    public int? DrCenterServiceDetailEveningFinancialPercent { get; set; }
    public long? DrCenterServiceDetailNightFinancialAmount { get; set; }
    public int? DrCenterServiceDetailNightFinancialPercent { get; set; }
    public bool IsDoctorAutoAddCenterService { get; set; }
    public string? OfficeName { get; set; }
    public string? ClinicName { get; set; }
    public string? InsuranceFundName { get; set; }
    public string InsuranceName { get; set; }
    public bool IsTooth { get; set; }
    public bool Favorite { get; set; }
    public string TariffPriceUnit { get; set; }
}
