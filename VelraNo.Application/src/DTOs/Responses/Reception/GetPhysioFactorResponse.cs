/*
 * Carries what a physiotherapy factor shows: the reception, patient and date, the rental totals
 * and each rented device's period, calculation type, price and discount.
 */
namespace VelraNo.Application.DTOs.Responses.Reception;

/// <summary>
/// The physiotherapy factor of a reception: its rented devices and their cost.
/// </summary>
public class GetPhysioFactorResponse
{
    public int ReceptionId { get; set; }
    public int? CustomId { get; set; }
    public string PatientFullName { get; set; }
    public DateTime ReceptionDate { get; set; }
    /// <summary>
    /// Totals are held apart from the per-device prices and discounts in Devices.
    /// </summary>
    public long RentalDeviceCost { get; set; }
    public long RentalDeviceDiscount { get; set; }
    public List<DeviceDto> Devices { get; set; }

    public class DeviceDto
    {
        public string DeviceName { get; set; }
        public int RentalPeriod { get; set; }
        public RentalDeviceCalculationType CalculationType { get; set; }
        public long Price { get; set; }
        public long Discount { get; set; }
    }
}
