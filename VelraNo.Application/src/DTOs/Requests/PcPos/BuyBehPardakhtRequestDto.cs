namespace VelraNo.Application.DTOs.Requests.PcPos;

/// <summary>
/// Purchase request sent as JSON over TCP to a Beh Pardakht card terminal. The amount travels as
/// text, and the two ids carry the same transaction id.
/// </summary>
public record BuyBehPardakhtRequestDto(string ServiceCode, string Amount, string OrderId, string RequestId);
