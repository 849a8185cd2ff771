namespace VelraNo.Application.DTOs.Requests.Patient;

/// <summary>
/// One payment of a patient's debt settlement: through a bank, or from the patient's own account.
/// </summary>
public class PatientDebtSettlementPaymentDto
{
    public int? BankId { get; set; }
    public long Amount { get; set; }
    public bool PaidFromPatientAccount { get; set; }
}
