/*
 * Contract for the services a center offers: CRUD and toggles on CenterServiceDetail, paged and
 * select-list reads, Excel export, and price work. Prices come back as long values, either from a
 * K-based request, from a loaded entity, or from an insurance contract with a tariff row. Price
 * validation and several flag toggles (changeable price, questionnaire) and delivery-duration and
 * price-setting updates sit beside these. Some reads return bare tuples or the entity with its
 * service details rather than DTOs.
 */
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Application.DTOs.Requests.DoctorService;
using VelraNo.Application.DTOs.Responses.CenterService;
using VelraNo.Application.DTOs.Responses.CenterTariff;
using VelraNo.Application.DTOs.Responses.DoctorService;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterServiceDetailService
    {
        Task<CenterServiceDetail> AddAsync(AddCenterServiceDto addCenterServiceDto);
        Task UpdateAsync(UpdateCenterServiceDto updateCenterServiceDto);
        Task DeleteAsync(int id);
        Task ToggleAsync(int id);
        Task<GetCenterServicesResponse> GetByIdAsync(int id);
        Task<VelraNo.Services.Responses.PagedList.PagedList<GetCenterServicesResponse>> GetServicesAsync(
            GetCenterServiceParamteres getCenterServiceParamteres);

        Task<CalculateDoctorServiceAmountResponse> CalculateServiceAmountAsync(
            CalculateDoctorServiceAmountDto calculateDto);

        Task CopyCenterServiceAsync(CopyCenterServiceDto copyCenterServiceDto);
        /// <summary>
        /// Returns the computed price as a long.
        /// </summary>
        Task<long> GetServicePriceWithKAsync(GetCenterServicePriceWithKDto request);
        Task<long> GetCenterServiceCostAsync(CenterServiceDetail centerServiceDetail);

        /// <summary>
        /// Async form, built from a request DTO; the synchronous overload below takes the
        /// InsuranceContract and CenterTariffService already loaded.
        /// </summary>
        Task<GetCenterServicePriceWithTariffDto> GetCenterServiceCostUseTariffAsync(
            GetCenterServiceCostUserTariffDto request);

        GetCenterServicePriceWithTariffDto GetCenterServiceCostUseTariff(InsuranceContract contract,
            CenterTariffService diffTariffService);

        Task<MemoryStream> GetServicesExportToExcelAsync(GetCenterServiceParamteres getCenterServiceParamteres);
        /// <summary>
        /// Toggles one service by its CenterServiceDetail id.
        /// </summary>
        Task ToggleChangeablePrice(int centerServiceDetailId);
        Task UpdateDeliveryDurationAsync(UpdateDeliveryTimeDto request);
        /// <summary>
        /// Overload that takes the bool canChange instead of a service id.
        /// </summary>
        Task ToggleChangeablePrice(bool canChange);
        Task UpdatePriceSettingAsync(UpdateCenterServicePriceSettingDto request);

        /// <summary>
        /// Validates by id; ignoreCustomServiceCostValidation defaults to false and
        /// customServiceCost may be null.
        /// </summary>
        Task ValidatePriceInUsageAsync(int centerServiceDetailId, long? customServiceCost, long serviceDiscount,
            bool ignoreCustomServiceCostValidation = false);

        /// <summary>
        /// Same check on an already loaded CenterServiceDetail instead of an id.
        /// </summary>
        Task ValidatePriceInUsageAsync(CenterServiceDetail service, long? customServiceCost, long serviceDiscount,
            bool ignoreCustomServiceCostValidation = false);

        /// <summary>
        /// q is nullable, so the search text is optional.
        /// </summary>
        Task<IEnumerable<CenterServiceDetailSelectListResponse>> GetSelectListAsync(string? q);
        Task ToggleHasQuestionnaireAsync(int centerServiceDetailId);
        /// <summary>
        /// Returns an unnamed (int, string) tuple for the service within the given center.
        /// </summary>
        Task<(int, string)> GetById(BaseCenterDto centerInfo, int centerServiceDetailId);
        /// <summary>
        /// The tuple result is nullable, so callers must handle null.
        /// </summary>
        Task<(string, bool)?> GetById(int centerServiceDetailId);
        Task<CenterServiceDetail> GetWithServiceDetails(int centerServiceDetailId);
    }
}
