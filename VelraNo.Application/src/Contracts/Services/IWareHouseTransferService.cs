/*
 * Declares add, update, delete, paged query, Excel export and lookup by id for warehouse
 * transfers, plus a transfer-type list and the creation and deletion of the linked accounting
 * document.
 */
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface IWareHouseTransferService
    {
        Task<WarehouseTransfer> AddAsync(AddWarehouseTransferDto request);
        
        Task UpdateAsync(UpdateWarehouseTransferDto request);
        
        Task<PagedList<GetWarehouseTransferResponse>> GetAsync(GetWareHouseTransferParams request);

        Task<MemoryStream> ExportToExcelAsync(GetWareHouseTransferParams request);
        
        Task<GetWarehouseTransferByIdResponse> GetByIdAsync(int id);
        
        Task DeleteAsync(int id);
        
        /// <summary>
        /// This is the only synchronous member, and it returns transfer types as select-list
        /// entries.
        /// </summary>
        IEnumerable<SelectListResponseDto> GetTransferTypes();
        
        #region Account documents

        /// <summary>
        /// Returns a plain Task with no document id, unlike
        /// IWareHouseReleaseService.CreateAccountDocumentAsync.
        /// </summary>
        Task CreateAccountDocumentAsync(int wareHouseTransferId);

        Task DeleteAccountDocumentAsync(int wareHouseTransferId);

        #endregion
    }
}
