/*
 * Gathers a center's settings in one object. Nested parts hold accounting, the daily report,
 * instalments, para-clinic report images, the lab and electronic prescribing. Flat fields hold the
 * patient and refund accounts and the switches for reception, reserve times, visits and SMS
 * sending.
 */
namespace VelraNo.Application.DTOs.Requests.CenterSetting;

/// <summary>
/// A center's settings as saved and read back; the setting's own values travel under their names.
/// </summary>
public class CenterSettingDto
{
    public int PatientAccId { get; set; }
    public int MoneyBackToPatientsAccId { get; set; }
    public AccountingSettingDto Accounting { get; set; }
    /// <summary>
    /// Many switches here are bool? and may arrive null, unlike the plain bool ones; the DTO sets
    /// no default for them.
    /// </summary>
    public bool? EnableReserveSameTimeMultiple { get; set; }
    public bool? SendWalletSms { get; set; }
    public bool AddAutoVisitInReception { get; set; }
    public bool CheckHasMetric { get; set; }
    public bool AskToPrintReceptionFactor { get; set; }
    public DailyReportSettingDto DailyReport { get; set; }
    public InstalmentSetting InstalmentSetting { get; set; }
    public ParaClinicReportSettingDto ParaClinicReport { get; set; }
    public LabSetting Lab { get; set; }
    public bool ReceptionNeedApproval { get; set; }
    public bool PaymentToColleaguesCalculationsIsActive { get; set; }
    public bool AssistantPerformanceReportIsActive { get; set; }
    public bool SendSmsAfterReception { get; set; }
    /// <summary>
    /// A count of minutes, or null when not set.
    /// </summary>
    public int? DisableOperationBeforeEndOperationInMinute { get; set; }
    public bool? SendSurveySms { get; set; }
    /// <summary>
    /// Minutes for a visit of a non-patient service and of a patient service; either may be null.
    /// </summary>
    public int? HowManyMinutesToVisitFortNonPatientService { get; set; }
    public int? HowManyMinutesToVisitForPatientService { get; set; }
    public bool? CreateDefaultInsuranceContracts { get; set; }
    public AppEnums.VisitPageVersion? VisitPageVersion { get; set; }
    public ElectronicPrescribe ElectronicPrescribe { get; set; }
    public bool SendSmsRegister { get; set; }
    public bool SendSmsGetQueue { get; set; }
    public string SmsPromoMessage { get; set; }
    public bool SendSmsCancelQueue { get; set; }
    /// <summary>
    /// An hour count before a reserve time, or null when not set.
    /// </summary>
    public int? SendReserveTimeReminderSmsHowManyHoursBefore { get; set; }
    public bool SendParaClinicReportToExternalDoctor { get; set; }
    public bool? SendBirthDaySms { get; set; }
    public bool? SendAccountingCheckSms { get; set; }
    public bool? SendPatientAccountingCheckSms { get; set; }
    public bool SendPrescriptionSms { get; set; }
    public bool ShowPrescriptionWithOtpCode { get; set; }
    /// <summary>
    /// An int? here, while price requests carry their K prices as long.
    /// </summary>
    public int? KPrice { get; set; }
    public bool? ReserveTimeNeedsToBeConfirmed { get; set; }
    public int? UseNewPriceForTreatmentPeriodAfterHowManyDays { get; set; }
    public bool? UseCenterShift { get; set; }
    public string SurveyText { get; set; }
    public bool UseSharedGallery { get; set; }
    public bool UseNewVisitPage { get; set; }
    public bool UseAttendance { get; set; }
    /// <summary>
    /// Kept as text, not a number.
    /// </summary>
    public string ReportFontSize { get; set; }
    public string CenterNationalCode { get; set; }
    public string PacsServerAddress { get; set; }
    /// <summary>
    /// A plain int, so it is always sent, with zero when the caller gives none.
    /// </summary>
    public int HoursLimitRequest { get; set; }
    /// <summary>
    /// A TimeSpan, so it carries hours and minutes rather than a bare count.
    /// </summary>
    public TimeSpan TimeBetweenTwoVisit { get; set; }
    public string SmsTextWeekSchedule { get; set; }
    public int? DefaultSmsPanel { get; set; }
    public bool SmsDoctorSacheText { get; set; }
}
