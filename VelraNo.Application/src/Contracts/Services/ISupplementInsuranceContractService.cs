/*
 * Contract for supplementary insurance contracts: create, update and delete with an active toggle,
 * center-scoped listing, a delivered-services report in detailed and summary forms, Excel exports
 * of both, and select lists for calculation options.
 */
using VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;
using VelraNo.Application.DTOs.Responses.SupplementaryInsuranceContract;
using VelraNo.Application.DTOs.Responses.SupplementInsurance;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface ISupplementInsuranceContractService
{
    Task<SupplementaryInsuranceContract> AddInsuranceContractAsync(AddSupplementaryInsuranceContractDto request);
    Task UpdateInsuranceContractAsync(UpdateSupplementaryInsuranceContractDto request);
    Task ToggleActiveAsync(int id);
    Task DeleteInsuranceContractAsync(int id);
    Task<GetSupplementaryInsuranceContractsByIdResponse> GetInsuranceContractByIdAsync(int id);
    /// <summary>
    /// Both flags default to false, so a caller that passes only the center info gets the listing
    /// with neither the reception option nor the free-contracts option.
    /// </summary>
    Task<IEnumerable<GetSupplementaryInsuranceContractsResponse>> GetInsuranceContractsAsync(BaseCenterDto baseCenterDto, bool isReception = false, bool getFreeContracts = false);
    IEnumerable<SelectListItemDto> GetCalculationTypes();
    Task<IEnumerable<GetSupplementInsuranceReportWithDetailsResponse>> GetDeliveredServicesAsync(GetSupplementInsuranceReportParams getParams);
    Task<IEnumerable<GetSupplementDeliveredServiceSummaryResponse>> GetDeliveredServicesSummaryAsync(GetSupplementInsuranceReportParams getParams);
    /// <summary>
    /// The two export methods hand the caller a MemoryStream, and each takes the same params type
    /// as the matching report read above.
    /// </summary>
    Task<MemoryStream> GetDeliveredServicesExportToExcelAsync(GetSupplementInsuranceReportParams getParams);
    Task<MemoryStream> GetDeliveredServicesSummaryExportToExcelAsync(GetSupplementInsuranceReportParams getParams);
    /// <summary>
    /// Unlike GetCalculationTypes, this returns a concrete List.
    /// </summary>
    List<SelectListItemDto> GetCalculationOrderType();
}
