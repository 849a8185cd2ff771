namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// One payment of a reception: by bank, or from the patient's account.
/// </summary>
public class ReceptionPaymentDto
{
    public int? BankId { get; set; }
    public long Amount { get; set; }
    public bool PaidFromPatientAccount { get; set; }
    public string TrackingCode { get; set; }
    public string CardNumber { get; set; }
    public DateTime? PayDate { get; set; }
}
