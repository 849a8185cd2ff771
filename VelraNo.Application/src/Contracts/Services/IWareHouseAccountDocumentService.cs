/*
 * Declares the asynchronous contract for building accounting documents from warehouse releases,
 * warehouse transfers, purchase and sale factors, and pharmacy factors. Each single-record Add
 * method takes a request DTO plus the id of the source record and returns an int. The Auto methods
 * take no arguments and return only a bool. Separate methods cover the purchase-factor and release
 * documents used in warehouse rotation.
 */
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Pharmacy;

namespace VelraNo.Application.Contracts.Services
{
    public interface IWareHouseAccountDocumentService
    {
        Task<int> AddWareHouseReleaseAccountDocumentAsync(AddWareHouseReleaseDto request,
            int wareHouseReleaseId);

        Task<int> AddWareHouseTransferAccountDocumentAsync(AddWarehouseTransferDto request,
            int wareHouseTransferId);


        Task<bool> AutoAddWareHouseReleaseAccountDocumentAsync();

        Task<bool> AutoAddWareTransferAccountDocumentAsync();

        Task<bool> AutoAddPurchaseFactorAccountDocumentAsync();
        Task<bool> AutoAddSaleFactorAccountDocumentAsync();

        Task<int> AddPurchaseFactorAccountDocumentAsync(AddPurchaseFactorDto addPurchaseFactorDto,
            int customFactorId);

        Task<int> AddSaleFactorAccountDocumentAsync(AddSaleFactorDto addSaleFactorDto, int customFactorId);

        Task<int> AddPharmacyFactorAccountDocumentAsync(CreatePharmacyFactorDto addSaleFactorDto,
            int customFactorId);

        /// <summary>
        /// Works from the release item DTO list alone, with no saved release id, and returns a long
        /// rather than a decimal.
        /// </summary>
        Task<long> CalcMaterialCostForWareHouseReleaseAsync(List<WareHouseReleaseItemDto> materials);

        /// <summary>
        /// Takes the same parameters as AddPurchaseFactorAccountDocumentAsync, so a caller must
        /// choose between the two by name.
        /// </summary>
        Task<int> AddPurchaseFactorAccountDocumentForWarehouseRotationAsync(AddPurchaseFactorDto addPurchaseFactorDto,
            int customFactorId);

        Task<int> AddWareHouseReleaseAccountDocumentForWarehouseRotationAsync(AddWareHouseReleaseDto request,
            int wareHouseReleaseId);
    }
}
