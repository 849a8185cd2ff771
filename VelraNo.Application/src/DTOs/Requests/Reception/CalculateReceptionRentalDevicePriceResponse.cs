namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// The price of one rental device of a reception (CalculateReceptionResponse.RentalDeviceDetails):
/// its price for the whole period and, less its discount, the patient's share.
/// </summary>
public class CalculateReceptionRentalDevicePriceResponse
{
    public int RentalDeviceId { get; set; }
    public int RentalPeriod { get; set; }
    public long Price { get; set; }
    public long Discount { get; set; }
    public long TotalPrice { get; set; }
    public long PatientShareAmount { get; set; }
}
