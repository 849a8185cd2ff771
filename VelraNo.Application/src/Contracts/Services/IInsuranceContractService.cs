/*
 * Declares the insurance contract operations of the application layer. AddInsuranceContractAsync
 * returns the stored InsuranceContract entity. Updates, activation toggling, deletion and ordering
 * return a bare Task, and reads come back as response DTOs. Contract listing and default-contract
 * creation are scoped by a BaseCenterDto. The delivered-service report, its summary and both Excel
 * exports share GetInsuranceContractServiceReportParams, so one filter object can drive the
 * on-screen rows and the exported file.
 */
using VelraNo.Application.DTOs.Requests.InsuranceContract;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.InsuranceContract;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IInsuranceContractService
{
	Task<InsuranceContract> AddInsuranceContractAsync(AddInsuranceContractDto addInsuranceContractDto);

	Task UpdateInsuranceContractAsync(UpdateInsuranceContractDto updateInsuranceContractDto);

	Task ToggleActiveAsync(int id);

	Task DeleteInsuranceContractAsync(int id);

	Task<IEnumerable<GetInsuranceContractsResponseDto>> GetInsuranceContractsAsync(BaseCenterDto baseCenterDto);

	Task<InsuranceContractResponse> GetInsuranceContractByIdAsync(int id);

	Task<IEnumerable<CalculateInsuranceContractServiceResponse>> CalculateServicePriceAsync(CalculateServicePriceDto request);

	IEnumerable<SelectListResponseDto> GetContractTypes();

	/// <summary>
	/// ignoreTimeFilter defaults to false, so a caller that passes nothing gets the time filtering
	/// the implementation applies.
	/// </summary>
	Task<IEnumerable<GetInsuranceContractForReceptionResponse>> GetInsuranceContractsForReceptionAsync(
		bool ignoreTimeFilter = false);

	Task CreateDefaultContractForCenterAsync(BaseCenterDto baseCenterDto);

	/// <summary>
	/// Returns the export as a MemoryStream rather than a DTO.
	/// </summary>
	Task<MemoryStream> GetInsuranceContractByIdExportToExcelAsync(int id);

	Task<IEnumerable<GetInsuranceContractServicesReport>> GetDeliveredServicesAsync(
		GetInsuranceContractServiceReportParams getParams);

	Task<IEnumerable<GetInsuranceContractDeliveredServiceSummaryResponse>> GetDeliveredServicesSummaryAsync(
		GetInsuranceContractServiceReportParams getParams);

	Task<MemoryStream> GetDeliveredServicesExportToExcelAsync(GetInsuranceContractServiceReportParams getParams);

	Task<MemoryStream> GetDeliveredServicesSummaryExportToExcelAsync(
		GetInsuranceContractServiceReportParams getParams);

	Task UpdateOrderAsync(UpdateInsuranceContractOrderRequestDto request);
	/// <summary>
	/// Takes a nullable id, so an optional contract reference can be passed straight through.
	/// </summary>
	Task<bool> IsInsuranceContractExist(int? insuranceContractId);
}
