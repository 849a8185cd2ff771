namespace VelraNo.Application.DTOs.Requests.CenterSetting;

public class CenterSettingDto
{
    public int PatientAccId { get; set; }
    public int MoneyBackToPatientsAccId { get; set; }
    public AccountingSettingDto Accounting { get; set; }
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
    public int? DisableOperationBeforeEndOperationInMinute { get; set; }
    public bool? SendSurveySms { get; set; }
    public int? HowManyMinutesToVisitFortNonPatientService { get; set; }
    public int? HowManyMinutesToVisitForPatientService { get; set; }
    public bool? CreateDefaultInsuranceContracts { get; set; }
    public AppEnums.VisitPageVersion? VisitPageVersion { get; set; }
    public ElectronicPrescribe ElectronicPrescribe { get; set; }
}
