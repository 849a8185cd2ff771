/*
 * Immutable record pairing an optional price with an optional rental calculation type.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Models
{
    public record RentDeviceModel(
        long? Price,
        RentalDeviceCalculationType? CalculationType);
}
