/*
 * Declares creation, update, deletion, paged listing, Excel export and item details for warehouse
 * releases, along with creating and deleting the linked accounting document by release id.
 */
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Responses.WareHouseRelease;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IWareHouseReleaseService
{
    /// <summary>
    /// A plain call keeps useTransaction true and skipAccountDocument false, and a caller must pass
    /// both explicitly to change either one.
    /// </summary>
    Task<WareHouseRelease> CreateAsync(AddWareHouseReleaseDto request, bool useTransaction = true, bool skipAccountDocument = false);
    Task UpdateAsync(UpdateWareHouseReleaseDto request);
    Task DeleteAsync(int id, bool useTransaction = true);
    Task<VelraNo.Services.Responses.PagedList.PagedList<GetWareHouseReleaseResponse>> GetAsync(GetWareHouseReleaseParams request);
    Task<MemoryStream> ExportToExcelAsync(GetWareHouseReleaseParams request);
    Task<IEnumerable<GetWareHouseReleaseItemResponse>> GetReleaseDetailsAsync(int wareHouseReleaseId);
    
    #region Account documents

    /// <summary>
    /// Works from the release id alone and returns an int, while the transfer service's counterpart
    /// returns nothing.
    /// </summary>
    Task<int> CreateAccountDocumentAsync(int wareHouseReleaseId);

    Task DeleteAccountDocumentAsync(int wareHouseReleaseId);
    Task<int> CreateAccountDocumentForWarehouseRotationAsync(int wareHouseReleaseId);

    #endregion
}
