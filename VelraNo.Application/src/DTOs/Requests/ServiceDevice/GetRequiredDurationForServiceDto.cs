/*
 * Asks for a service's required duration on a device; SelectedTime is nullable, so Required can
 * reject an omitted time.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ServiceDevice;

public class GetRequiredDurationForServiceDto
{
    public int DeviceId { get; set; }
    public int ServiceDetailId { get; set; }

    [Required]
    public TimeSpan? SelectedTime { get; set; }
}
