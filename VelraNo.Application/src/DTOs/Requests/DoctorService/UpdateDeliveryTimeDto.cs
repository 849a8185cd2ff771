/*
 * Sets the delivery duration, in whole minutes, of the record with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.DoctorService;

public class UpdateDeliveryTimeDto
{
    public int Id { get; set; }
    public int DeliveryDurationInMinutes { get; set; }
}
