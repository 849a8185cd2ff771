/*
 * Declares the purchase factor contract: create, update and delete factors, and run paged searches
 * over factors and their detail lines. It also covers Excel export, creating and deleting
 * accounting documents (including one for warehouse rotation), a material usage check and a detail
 * line calculator.
 */
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Factor;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IPurchaseFactorService
{
    /// <summary>
    /// Defaults are useTransaction true and skipAccountDocument false, so a call with only the DTO
    /// uses both.
    /// </summary>
    Task<PurchaseFactor> CreateAsync(AddPurchaseFactorDto purchaseFactorDto, bool useTransaction = true, bool skipAccountDocument = false);

    /// <summary>
    /// Unlike the other updates in these contracts, returns a nullable string.
    /// </summary>
    Task<string?> UpdateAsync(EditPurchaseFactorDto purchaseFactorDto);

    Task<SinglePurchaseFactorResponse> GetByIdAsync(int id);

    IEnumerable<SelectListResponseDto> GetFactorType();

    Task<PagedList<PurchaseFactorResponse>> GetAsync(SearchPurchaseFactorParams purchaseFactorParams);

    Task<IEnumerable<PurchaseFactorDetailResponse>> GetDetailAsync(int factorId, BaseCenterDto baseCenterDto);

    /// <summary>
    /// DeleteAsync also defaults useTransaction to true.
    /// </summary>
    Task DeleteAsync(int factorId, bool useTransaction = true);

    Task<IEnumerable<PurchaseFactorDetailResponse>> GetDetailByCustomIdAsync(int customId);

    Task<PagedList<PurchaseFactorDetailListResponse>> GetDetailListAsync(SearchPurchaseFactorParams purchaseFactorParams);

    /// <summary>
    /// Takes a material id and a target date, and returns a bare Task.
    /// </summary>
    Task CheckMaterialUsedAsync(int materialId, DateTime targetDate);

    Task<MemoryStream> ExportToExcelAsync(SearchPurchaseFactorParams request);
    
    Task CreateAccountDocumentAsync(int factorId);
    Task CreateAccountDocumentForWarehouseRotationAsync(int factorId);

    Task DeleteAccountDocumentAsync(int factorId);

    /// <summary>
    /// Takes and returns lists of the same detail DTO type, and the returned list is nullable.
    /// </summary>
    Task<List<PurchaseFactorDetailDto>?> PurchaseFactorDetailCalculatorAsync(List<PurchaseFactorDetailDto> items);
}
