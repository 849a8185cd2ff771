using VelraNo.Application.DTOs.Requests.Factor;

namespace VelraNo.Infrastructure.Services;

/// <summary>
/// The operating-room and consumable-room charges of a center's sale.
/// </summary>
public partial class AlbenorAccountingService
{
    /// <summary>
    /// Each row's total becomes its material price plus its operating-room and consumable-room
    /// prices, so the rooms' charges are invoiced with the material; the same DTO comes back.
    /// </summary>
    private static AddSaleFactorDto SetOperationAndConsumableRoomPrice(AddSaleFactorDto saleFactorDto)
    {
        foreach (var row in saleFactorDto.Rows)
            row.TotalPrice = row.MaterialPrice.GetValueOrDefault() + row.OperatingRoomPrice.GetValueOrDefault() + row.ConsumableRoomPrice.GetValueOrDefault();
        return saleFactorDto;
    }
}
