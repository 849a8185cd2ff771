/*
 * Sale factor lifecycle: create returns the SaleFactor entity, update takes an edit DTO, and
 * delete works by factor id. Reads return a single factor, a searched list, or detail rows by
 * factor id or by custom id. Accounting documents are created and deleted per factor id. Five
 * overview reports share one SalesOverviewRequest, grouped by customer, warehouse, accounting
 * person, material, and profit and loss.
 */
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Application.DTOs.Requests.SaleFactors;

namespace VelraNo.Application.Contracts.Services;

public interface ISaleFactorService
{
    Task<SaleFactor> CreateAsync(AddSaleFactorDto addSaleFactorDto);
    Task UpdateAsync(EditSaleFactorDto editSaleFactorDto);
    Task<SingleSaleFactorResponse> GetByIdAsync(int id);
    Task<IEnumerable<SaleFactorResponse>> GetAsync(SearchFactorParams searchFactorParams);
    Task<IEnumerable<SaleFactorDetailResponse>> GetDetailAsync(int factorId);
    Task DeleteAsync(int factorId);
    Task<IEnumerable<SaleFactorDetailResponse>> GetDetailByCustomIdAsync(int customId);
    /// <summary>
    /// Takes the same search parameters as GetAsync and returns the workbook as a MemoryStream.
    /// </summary>
    Task<MemoryStream> ExportToExcelAsync(SearchFactorParams searchFactorParams);
    Task<CalculateFactorDetailsResponse> CalculateFactorDetailsAsync(CalculateFactorDetailsDto request);
    Task CreateAccountDocumentAsync(int factorId);
    Task DeleteAccountDocumentAsync(int factorId);
    Task<SalesOverviewByCustomerResponse> SalesOverviewByCustomerAsync(SalesOverviewRequest request);
    Task<SaleOverviewByWareHouseResponse> SalesOverviewByWareHouseAsync(SalesOverviewRequest request);
    Task<SaleOverviewByAccountingPersonResponse> SalesOverviewByAccountingPersonAsync(SalesOverviewRequest request);
    Task<SaleOverviewByMaterialResponse> SalesOverviewByMaterialAsync(SalesOverviewRequest request);
    Task<SaleOverviewByProfitAndLossResponse> SalesOverviewByProfitAndLossAsync(SalesOverviewRequest request);

}
