namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The price of one rental device of a reception (CalculateReceptionResponse.RentalDeviceDetails).
/// Nothing fills or reads it yet, so it carries no members.
/// </summary>
public class CalculateReceptionRentalDevicePriceResponse
{
}
