namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// Payments that settle a reception's debt.
/// </summary>
public class DebtSettlementDto
{
    public int ReceptionId { get; set; }
    public List<ReceptionPaymentDto> Payments { get; set; }
}
