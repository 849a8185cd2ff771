namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The payments of a saved reception.
/// </summary>
public class UpdateReceptionPaymentDto
{
    public int ReceptionId { get; set; }
    public List<ReceptionPaymentDto> Payments { get; set; }
}
