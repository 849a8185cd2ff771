/*
 * Describes a service offered for reservation: its name, title, price and active flag, whether a
 * doctor delivers it, and a nested device reference.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime
{
    public class GetServicesForReserveTimeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// خدمت مستقل است یا وابسته به پزشک؟
        /// </summary>
        public bool DeliveryByDoctor { get; set; }

        /// <summary>
        /// Reference type with no initializer, so it is null unless a device is assigned.
        /// </summary>
        public DeviceDto Device { get; set; }
        public string Title { get; set; }
        public decimal Price { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>
    /// Minimal device reference holding only an id and a name.
    /// </summary>
    public class DeviceDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
