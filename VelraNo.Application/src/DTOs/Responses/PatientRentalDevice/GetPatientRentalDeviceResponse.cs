/*
 * Carries one device rental of a reception, with price, discount, period and calculation type,
 * plus who received the device.
 */
namespace VelraNo.Application.DTOs.Responses.PatientRentalDevice;

/// <summary>
/// The ReceptionRentalDevice's own columns, with the patient's full name and the device's name.
/// </summary>
public class GetPatientRentalDeviceResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int ReceptionId { get; set; }
    public int DeviceId { get; set; }
    public long Price { get; set; }
    public int RentalPeriod { get; set; }
    public long Discount { get; set; }
    public RentalDeviceCalculationType CalculationType { get; set; }
    /// <summary>
    /// The recipient fields describe whoever took the device, kept apart from the patient's name
    /// below.
    /// </summary>
    public string RecipientName { get; set; }
    public string RecipientNationalCode { get; set; }
    public string RecipientMobile { get; set; }
    public string Description { get; set; }
    public string IdentityDocument { get; set; }
    public string PatientFullName { get; set; }
    public string DeviceName { get; set; }
}
