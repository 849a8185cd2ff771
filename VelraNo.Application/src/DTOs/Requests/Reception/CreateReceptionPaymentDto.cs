namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A payment added to a saved reception.
/// </summary>
public class CreateReceptionPaymentDto : ReceptionPaymentDto
{
    public int ReceptionId { get; set; }
}
