namespace VelraNo.Application.DTOs.Responses.Report;

/// <summary>
/// One doctor's row of the doctors' reception summary: payments and discounts summed, receptions
/// counted with and without insurance, and distinct patients.
/// </summary>
public record GetDoctorReportListResponse : DoctorReceptionSummaryReportDetails
{
    public string DoctorFullName { get; set; }
    public long ReceptionPayments { get; set; }
    public long CenterDiscount { get; set; }
    public long DoctorDiscount { get; set; }
    public long ServiceDiscount { get; set; }
    public int WithoutInsuranceCount { get; set; }
    public int WithInsuranceCount { get; set; }
    public int ReceptionCount { get; set; }
    public int TotalPatientCount { get; set; }
}
