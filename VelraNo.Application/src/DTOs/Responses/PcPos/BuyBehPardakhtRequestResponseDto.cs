namespace VelraNo.Application.DTOs.Responses.PcPos;

/// <summary>
/// Reply of a Beh Pardakht card terminal to a purchase request; ReasonCode "0" means success.
/// </summary>
public class BuyBehPardakhtRequestResponseDto
{
    public string ReasonCode { get; set; }
}
