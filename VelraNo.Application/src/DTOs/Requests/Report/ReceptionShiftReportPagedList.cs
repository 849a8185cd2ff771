namespace VelraNo.Application.DTOs.Requests.Report;

/// <summary>
/// The receptions grouped by day and work shift; ExtraData holds the per-shift totals.
/// </summary>
public class ReceptionShiftReportPagedList
{
    public List<ReceptionShiftReportResponse> List { get; set; }
    public object ExtraData { get; set; }
}

/// <summary>
/// One day's receptions in one shift, with the amounts summed.
/// </summary>
public class ReceptionShiftReportResponse
{
    public DateTime Date { get; set; }
    public string ShiftName { get; set; }
    public int? AssistantId { get; set; }
    public string AssistantFullName { get; set; }
    public int? DoctorId { get; set; }
    public string DoctorFullName { get; set; }
    public int CreatorId { get; set; }
    public string CreatorFullName { get; set; }
    public long PatientShare { get; set; }
    public long SupplemetInuranceShareAmount { get; set; }
    public long Payable { get; set; }
    public long CenterDiscount { get; set; }
    public long ServiceDiscount { get; set; }
    public long DoctorDiscount { get; set; }
    public long Paid { get; set; }
    public long InsuranceShare { get; set; }
}
