/*
 * Summarizes system figures: counts of receptions, done services and electronic prescriptions,
 * patients by gender, and cost and discount totals, with some values held as strings.
 */
namespace VelraNo.Application.DTOs.Responses;

public class CustomSystemSummaryResponse
{
    public int TotalReceptions { get; set; }
    public int DoneServicesCount { get; set; }
    public TotalPatientResponse TotalPatients { get; set; }
    /// <summary>
    /// NewPatients, UnRegisterPatients, ReceiptCounts and TotalServicesBasedOnType are strings, not
    /// numbers.
    /// </summary>
    public string NewPatients { get; set; }
    public string UnRegisterPatients { get; set; }
    public string ReceiptCounts { get; set; }
    public long DiscountDutyAmount { get; set; }
    public string TotalServicesBasedOnType { get; set; }
    public long TotalServicesCost { get; set; }
    public long TotalUsedMaterialCost { get; set; }
    public int TotalDoneServices { get; set; }
    public int TotalElectronicPrescribe { get; set; }
}

/// <summary>
/// Patients counted by gender.
/// </summary>
public class TotalPatientResponse
{
    public int Male { get; set; }
    public int Female { get; set; }
}
