/*
 * Carries only the device id and rental period, without the price, discount and recipient data of
 * ReceptionRentalDeviceDto.
 */
namespace VelraNo.Application.DTOs.Requests.Reception;

public class ReceptionRentalDeviceDtoForCalculation
{
    public int RentalDeviceId { get; set; }
    public int RentalPeriod { get; set; }
}
