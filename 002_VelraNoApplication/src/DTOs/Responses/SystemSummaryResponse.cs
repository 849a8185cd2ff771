namespace VelraNo.Application.DTOs.Responses;

public class SystemSummaryResponse
{
    public string ReceptionSummary { get; set; }
    public string DoneServiceSummary { get; set; }
    public string DoctorSummary { get; set; }
    public string AppointmentSummary { get; set; }
    public bool UsedMaterialSummary { get; set; }
    public string PaymentSummary { get; set; }
    public string InvoiceSummary { get; set; }
    public string TotalReceptions { get; set; }
    public string TotalDoneServices { get; set; }
    public string TotalPatients { get; set; }
    public string TotalElectronicPrescribe { get; set; }
}
