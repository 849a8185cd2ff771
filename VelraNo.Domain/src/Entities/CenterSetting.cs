/*
 * Gathers all of one center's settings into a single entity: SMS switches and texts, reception,
 * visit and reserve-time behaviour, account ids, slot lengths, report and printing options, and
 * several nested setting types. ReceptionReceipt and ReceptionSetting are lists whose entries each
 * name a DepartmentType, so one center can keep different receipt layouts and reception rules per
 * department kind. SendQueueReminderSms and GetCenterName are computed from other members rather
 * than stored. AccountingSetting, ElectronicPrescribe, DailyReportSetting and InstalmentSetting
 * carry the Owned attribute; LabSetting, ReceptionReceiptSetting and ReceptionSetting do not.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;
public class CenterSetting : BaseCenterEntity
{
    public bool SendSmsRegister { get; set; }
    public bool SendSmsGetQueue { get; set; }
    public bool SendSmsAfterReception { get; set; }
    [MaxLength(1000)]
    public string SmsPromoMessage { get; set; }
    public bool SendSmsCancelQueue { get; set; }
    /// <summary>
    /// Null leaves queue reminders off; any value, 0 included, turns them on through
    /// SendQueueReminderSms.
    /// </summary>
    public int? SendReserveTimeReminderSmsHowManyHoursBefore { get; set; }
    public bool SendParaClinicReportToExternalDoctor { get; set; }
    /// <summary>
    /// These switches are bool?, so null is distinct from false; a test written as == true treats
    /// an unset switch as off.
    /// </summary>
    public bool? SendSurveySms { get; set; }
    public bool? SendWalletSms { get; set; }
    public bool? SendBirthDaySms { get; set; }
    public bool? SendAccountingCheckSms { get; set; }
    public bool? SendPatientAccountingCheckSms { get; set; }
    public bool SendPrescriptionSms { get; set; }
    public bool ShowPrescriptionWithOtpCode { get; set; }
    public bool AskToPrintReceptionFactor { get; set; }
    public bool AddAutoVisitInReception { get; set; }
    public bool CheckHasMetric { get; set; }
    /// <summary>
    /// Validation rejects negative values and accepts anything up to int.MaxValue; null passes,
    /// since Range does not check null values.
    /// </summary>
    [Range(0, int.MaxValue)]
    public int? KPrice { get; set; }
    public bool? ReserveTimeNeedsToBeConfirmed { get; set; }
    public bool? EnableReserveSameTimeMultiple { get; set; }
    public int? UseNewPriceForTreatmentPeriodAfterHowManyDays { get; set; }
    /// <summary>
    /// Also nullable, so null, true and false are three separate states for the code that reads it.
    /// </summary>
    public bool? UseCenterShift { get; set; }
    public bool ReceptionNeedApproval { get; set; }
    public bool PaymentToColleaguesCalculationsIsActive { get; set; }
    public bool AssistantPerformanceReportIsActive { get; set; }
    [MaxLength(1200)]
    public string SurveyText { get; set; }
    public bool UseSharedGallery { get; set; }
    public bool UseNewVisitPage { get; set; }
    public AppEnums.VisitPageVersion? VisitPageVersion { get; set; }
    public AccountingSetting Accounting { get; set; }
    /// <summary>
    /// The accounts the reception vouchers post the patient's debt and credit, and the money paid
    /// back to patients, to.
    /// </summary>
    public int PatientAccId { get; set; }
    public int MoneyBackToPatientsAccId { get; set; }
    public LabSetting Lab { get; set; }
    public List<ReceptionReceiptSetting> ReceptionReceipt { get; set; }
    public ElectronicPrescribe ElectronicPrescribe { get; set; }
    public DailyReportSetting DailyReport { get; set; }
    public List<ReceptionSetting> ReceptionSetting { get; set; }
    public InstalmentSetting InstalmentSetting { get; set; }
    /// <summary>
    /// Has only a getter, so EF Core does not map it as a column; it gives true for 24 or 0 hours
    /// and false for null.
    /// </summary>
    public bool SendQueueReminderSms => SendReserveTimeReminderSmsHowManyHoursBefore.HasValue;
    public bool UseAttendance { get; set; }
    public string ReportFontSize { get; set; }
    public string CenterNationalCode { get; set; }
    public string PacsServerAddress { get; set; }
    /// <summary>
    /// ارسال گزارش پاراکلینیک به
    /// </summary>
    public ParaClinicReportSetting ParaClinicReport { get; set; }
    /// <summary>
    /// Starts as an empty list, so a new setting can be added to without a null check;
    /// ReceptionReceipt and ReceptionSetting start null.
    /// </summary>
    public List<AccountDocumentCodingSetting> AccountDocumentCodingSettings { get; set; } = [];
    public CenterShareParticipation ShareParticipation { get; set; }
    /// <summary>
    /// Hours of notice a reserve time needs: slots sooner than now plus these hours are not offered.
    /// </summary>
    public int HoursLimitRequest { get; set; }
    /// <summary>
    /// The center's default length of one visit slot.
    /// </summary>
    public TimeSpan TimeBetweenTwoVisit { get; set; }
    /// <summary>
    /// Minutes before a device's pre-schedule ends from which its first day takes no more bookings
    /// (30 when unset), and the visit lengths of a center's service for patients and for others.
    /// </summary>
    public int? DisableOperationBeforeEndOperationInMinute { get; set; }
    public int? HowManyMinutesToVisitForPatientService { get; set; }
    public int? HowManyMinutesToVisitFortNonPatientService { get; set; }
    /// <summary>
    /// Chooses by ClinicId alone: with no value the office's Title is returned, otherwise the
    /// clinic's Name; if the chosen navigation is null, as when it was not loaded, the result is
    /// null rather than an exception.
    /// </summary>
    public string GetCenterName()
    {
        if (!this.ClinicId.HasValue)
            return Office?.Title;
        return Clinic?.Name;
    }

    /// <summary>
    /// The weekly schedule SMS: its text ([PatientName], [ReceptionId], [ReceptionDate],
    /// [ReceptionTime], and @DoctorName, @PageantTitle, @ProfessionalTitle when SmsDoctorSacheText is
    /// on), the SenderPanelSetting it goes from and when it last went.
    /// </summary>
    public string SmsTextWeekSchedule { get; set; }
    public int? DefaultSmsPanel { get; set; }
    public bool SmsDoctorSacheText { get; set; }
    public DateTime? LastSmsSendDateWeekSchedule { get; set; }
}

/// <summary>
/// Owned tells EF Core this type has no identity of its own and is stored as part of its owning
/// CenterSetting, by default in the same table.
/// </summary>
[Owned]
public class AccountingSetting
{
    /// <summary>
    /// Each flag here is an independent switch; the AutoAdd ones each concern one kind of document,
    /// such as a sale factor or a warehouse transfer.
    /// </summary>
    public bool CalculateEmployeeFee { get; set; }
    [MaxLength(200)]
    public string EconomyCode { get; set; }
    public bool AutoAddReceptionAccountDocument { get; set; }
    public bool AutoAddSaleFactorAccountDocument { get; set; }
    public bool AutoAddPurchaseFactorAccountDocument { get; set; }
    public bool AutoAddWareHouseReleaseAccountDocument { get; set; }
    public bool AutoAddWareHouseTransferAccountDocument { get; set; }
    public bool AutoAddReceptionDebtAccountDocument { get; set; }
    public bool AutoAddReceptionCredAccountDocument { get; set; }
    public bool AutoAddReceptionDebtSettlementAccountDocument { get; set; }
    public bool UseAccountingWareHouseSystem { get; set; }

}
public class LabSetting
{
    public bool AllowReportPrintingForDebtors { get; set; }


}
/// <summary>
/// One receipt layout: which fields, columns, discounts and totals to print, on which printer, in
/// which font size and with what footer, for one department type and receipt type.
/// </summary>
public class ReceptionReceiptSetting
{
    public AppEnums.DepartmentType DepartmentType { get; set; }

    public AppEnums.ReceptionReceiptType Type { get; set; }
    public bool ShowCenterName { get; set; }
    public bool ShowQueueNumber { get; set; }
    public bool ShowDoctorName { get; set; }
    public bool ShowCreatorName { get; set; }
    public bool ShowInsuranceName { get; set; }
    public bool ShowSupplementInsuranceName { get; set; }
    public bool ShowPayable { get; set; }
    public bool ShowPaid { get; set; }
    public bool ShowAddress { get; set; }
    public string PrinterName { get; set; }
    public int PrintCount { get; set; }
    public bool ShowDepartmentName { get; set; }
    public bool ShowReceptionCode { get; set; }
    public bool ShowRoomName { get; set; }
    public bool ShowServiceList { get; set; }
    public bool ShowTotalServicesCost { get; set; }
    public bool ShowServiceCostColumn { get; set; }
    public bool ShowUsedMaterialList { get; set; }
    public bool ShowTotalUsedMaterialsPrice { get; set; }
    public bool ShowUsedMaterialPriceColumn { get; set; }
    public bool ShowTrackingCode { get; set; }
    public bool ShowTotalInsuranceAmount { get; set; }
    public bool ShowInsuranceAmountColumn { get; set; }
    public string FontSize { get; set; }
    public bool ShowAssistantName { get; set; }
    public bool ShowInsuranceContract { get; set; }
    [MaxLength(800)]
    public string FooterText { get; set; }
    public bool ShowServiceDiscount { get; set; }
    public bool ShowCenterDiscount { get; set; }
    public bool ShowDoctorDiscount { get; set; }
    public bool ShowInsuranceContractDiscount { get; set; }
    public bool ShowSupplementInsuranceContractDiscount { get; set; }
    public bool ShowReceptionComment { get; set; }
    public bool ShowPatientCustomId { get; set; }
    public bool PatientAge { get; set; }
    public bool ShowPatientWeight { get; set; }
    public bool ShowPatientPhone { get; set; }
    public bool ShowPatientNationalCode { get; set; }
    public bool ShowExternalDoctorName { get; set; }
    public bool ShowTotalDiscount { get; set; }
    /// <summary>
    /// Like PrintCount, a plain int with no range attribute, so validation does not refuse 0 or
    /// negative values.
    /// </summary>
    public int PrintCountLimit { get; set; }
    public bool ShowSupplementInsuranceAmount { get; set; }
}
[Owned]
public class ElectronicPrescribe
{
    public bool UseSiamCode { get; set; }

}
[Owned]
public class DailyReportSetting
{
    public bool SendSummaryReportSms { get; set; }
    public string[] SummaryReportSmsReceivers { get; set; }
    /// <example>13:22:00</example>
    public TimeSpan? SummaryReportStartTime { get; set; }
    /// <example>13:22:00</example> 
    public TimeSpan? SummaryReportEndTime { get; set; }

}
[Owned]
public class InstalmentSetting
{
    public int? SendDaysBeforeDueSms { get; set; } // روز ارسال قبل سرسید قسط
    public int? SendDaysAfterDueSms { get; set; } // روز ارسال بعد سرسید قسط
}

/// <summary>
/// Switches that disable or require parts of reception, and allow things such as parallel
/// receptions, for the DepartmentType named in the same entry.
/// </summary>
public class ReceptionSetting
{
    public AppEnums.DepartmentType DepartmentType { get; set; }
    public bool IsSupplementInsuranceDisabled { get; set; }
    public bool IsExternalDoctorDisabled { get; set; }
    public bool IsReagentDisabled { get; set; }
    public bool IsSalamatReferenceCodeDisabled { get; set; }
    public bool IsDepartmentDisabled { get; set; }
    public bool IsRoomDisabled { get; set; }
    public bool IsReceptionGroupDisabled { get; set; }
    public bool IsRoomIdRequired { get; set; }
    public bool IsSaleMaterialDisabled { get; set; }
    public bool IsRentDeviceDisabled { get; set; }
    public bool IsShareParticipation { get; set; }
    public bool CannotBeDebtor { get; set; }
    public bool AllowParallelReception { get; set; }

}
