/*
 * Synchronously returns select-list items for tooth types and tooth locations.
 */
using VelraNo.Application.DTOs.Responses;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDentalService
    {
        IEnumerable<SelectListResponseDto> GetToothTypes();
        IEnumerable<SelectListResponseDto> GetToothLocations();
    }
}
