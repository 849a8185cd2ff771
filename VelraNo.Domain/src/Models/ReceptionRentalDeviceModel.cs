/*
 * Immutable record holding one device rental's pricing, period and recipient details.
 */
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Models;

/// <summary>
/// CalculationTypeName is stored separately, not derived from CalculationType.
/// </summary>
public record ReceptionRentalDeviceModel(long Price, RentalDeviceCalculationType CalculationType, string DeviceName, int DeviceId, int RentalPeriod, string RecipientName, string RecipientNationalCode, string RecipientMobile, string Description, string CalculationTypeName, string IdentityDocument, long Discount);
