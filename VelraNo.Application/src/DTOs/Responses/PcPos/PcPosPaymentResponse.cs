namespace VelraNo.Application.DTOs.Responses.PcPos;

/// <summary>
/// Result of a card-terminal payment looked up after it was started. No terminal reports one yet,
/// so it carries no fields.
/// </summary>
public class PcPosPaymentResponse
{
}
