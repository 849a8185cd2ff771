/*
 * System-wide counts: seven sections share the Summary shape, beside totals of receptions, done
 * services and electronic prescriptions; TotalPatients starts as an empty object rather than null.
 */
namespace VelraNo.Application.DTOs.Responses;

public class SystemSummaryResponse
{
    public Summary ReceptionSummary { get; set; }
    public Summary DoneServiceSummary { get; set; }
    public Summary DoctorSummary { get; set; }
    public Summary AppointmentSummary { get; set; }
    public Summary UsedMaterialSummary { get; set; }
    public Summary PaymentSummary { get; set; }
    public Summary InvoiceSummary { get; set; }
    public int TotalReceptions { get; set; }
    public int TotalDoneServices { get; set; }
    public TotalPatientResponse TotalPatients { get; set; } = new();
    public int TotalElectronicPrescribe { get; set; }

    /// <summary>
    /// A count in Number with the smallest and largest amounts and a Davigar figure.
    /// </summary>
    public class Summary
    {
        public long Number { get; set; }
        public long MinAmount { get; set; }
        public long MaxAmount { get; set; }
        public long Davigar { get; set; }
    }
}
