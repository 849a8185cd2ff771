/*
 * Carries the printed reception report: five text fields, the report rows, and a Totals object.
 * Totals holds four buckets, each with the same set of sums and its own list of payments.
 */
namespace VelraNo.Application.DTOs.Responses.Report;

public class GetReceptionReportForPrintResponse
{
    public string items { get; set; }
    public string measurement { get; set; }
    public string reg { get; set; }
    public string concret { get; set; }
    public string capping { get; set; }
    public IEnumerable<ReceptionReportResponse> List { get; set; }
    public ReceptionReportPrintTotals Totals { get; set; }
}

/// <summary>
/// The four overlapping buckets of the printed reception report.
/// </summary>
public class ReceptionReportPrintTotals
{
    public ReceptionReportPrintTotal Active { get; set; }
    public ReceptionReportPrintTotal Revoked { get; set; }
    public ReceptionReportPrintTotal RentalDevices { get; set; }
    /// <summary>
    /// Stored as a bucket of its own rather than derived from Active, Revoked and RentalDevices, so
    /// it has to be filled separately.
    /// </summary>
    public ReceptionReportPrintTotal All { get; set; }
}

/// <summary>
/// The sums of one bucket of the printed reception report.
/// </summary>
public class ReceptionReportPrintTotal
{
    /// <summary>
    /// Every bucket holds this same set of long amounts; nothing here relates them, for example
    /// Balance to PayAble and Paid.
    /// </summary>
    public long ServicesCost { get; set; }
    public long UsedMaterialCost { get; set; }
    public long CenterDiscount { get; set; }
    public long DoctorDiscount { get; set; }
    public long InsuranceShare { get; set; }
    public long PatientShare { get; set; }
    public long CostOfVisit { get; set; }
    public long Balance { get; set; }
    public long PayAble { get; set; }
    public long Paid { get; set; }
    public long Payments { get; set; }
    public long ServiceDiscount { get; set; }
    public long InsuranceContractDiscount { get; set; }
    public long SupplementInsuranceShareAmount { get; set; }
    public long SupplementInsuranceContractDiscount { get; set; }
    /// <summary>
    /// Each bucket keeps its own payment list. It has no initializer, so it stays null until set.
    /// </summary>
    public List<ReceptionPaymentsForReportResponse> ReceptionPayments { get; set; }
}
