/*
 * Wraps the service items to be priced in one request.
 */
namespace VelraNo.Application.DTOs.Requests.CenterTariff;

public class CalculateCenterServicePriceRequestDto
{
    public ICollection<CalculateCenterServicePriceRequestItemDto> Items { get; set; }
}
