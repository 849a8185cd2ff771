namespace VelraNo.Application.DTOs.Requests.Reception;

/// <summary>
/// A device rented with a reception, with its price, discount and recipient.
/// </summary>
public class ReceptionRentalDeviceDto
{
    public int RentalDeviceId { get; set; }
    public int RentalPeriod { get; set; }
    public long Price { get; set; }
    public long Discount { get; set; }
    public RentalDeviceCalculationType CalculationType { get; set; }
    public string RecipientName { get; set; }
    public string RecipientNationalCode { get; set; }
    public string RecipientMobile { get; set; }
    public string Description { get; set; }
    public string IdentityDocument { get; set; }
}
