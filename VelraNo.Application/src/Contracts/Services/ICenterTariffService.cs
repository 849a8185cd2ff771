/*
 * Contract for a center's tariffs and their service rows: CRUD and active toggling of tariffs, a
 * default tariff with its own update and read, price calculation over services, Excel export of
 * one tariff, and paged or unpaged reads and single or multiple deletes of tariff services.
 */
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Application.DTOs.Responses.CenterTariff;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterTariffService
    {
        Task<CenterTariff> AddTariffAsync(AddCenterTriffDto addCenterTriffDto);
        Task UpdateCenterTariffAsync(UpdateCenterTraiffDto updateCenterTraiffDto);
        Task DeleteCenterTariffAsync(int id);
        Task<IEnumerable<CenterTariffListResponse>> GetCenterTariffsAsync(BaseCenterDto baseCenterDto);

        /// <summary>
        /// serviceGroupId is optional and defaults to null.
        /// </summary>
        Task<CenterTariffResponse> GetCenterTariffByIdAsync(int id, int? serviceGroupId = null);

        /// <summary>
        /// Returns one calculated price response per service in an enumerable.
        /// </summary>
        Task<IEnumerable<CalulateTraiffServicePriceResponse>> CalculateServicePriceAsync(
            CalculateCenterServicePriceRequestDto calculateCenterServicePriceRequestDto);

        Task<CenterTariff> UpdateDefaultTariffAsync(AddDefaultTariffDto addCenterTariffDto);
        Task<CenterTariffResponse> GetDefaultTariffAsync();
        Task ToggleActiveAsync(int id);
        Task<MemoryStream> GetCenterTariffByIdExportToExcelAsync(int id);

        /// <summary>
        /// Paged read of a tariff's services.
        /// </summary>
        Task<PagedList<CenterTariffServiceResponse>> GetCenterTariffServicesAsync(
            GetCenterTariffServicesRequest request);

        /// <summary>
        /// Takes the owning tariff id along with the service row id.
        /// </summary>
        Task DeleteCenterTariffServiceAsync(int centerTariffId, int id);
        Task DeleteMultipleCenterTariffServicesAsync(CenterTarifMultipleServiceDto dto);
        /// <summary>
        /// Takes the same request type as the paged read but returns a plain list.
        /// </summary>
        Task<List<CenterTariffServiceResponse>> GetCenterTariffServicesWithoutPaginationAsync(GetCenterTariffServicesRequest request);
    }
}
