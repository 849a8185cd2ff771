namespace VelraNo.Shared.AppEnums;

/// <summary>
/// The kind of receipts report, which picks the date field compared and the receptions kept; no
/// value means the plain report.
/// </summary>
public enum ReportFilterTypeEnum
{
    HospitalDailyCalculations = 1,
    UnPaidOrDebtor = 2,
    Creditor = 3,
    OutpatientReport = 4,
    LaboratoryReport = 5,
    ClosedReceptions = 6
}
