/*
 * Declares the warehouse contract, which covers basic warehouse records, stock changes by
 * warehouse or department, inventory inquiries, order-limit checks, warehouse transactions and
 * rollback. The stock methods each take an update DTO and boolean flags that all default to false.
 * The inquiry methods return decimal counts, so stock is not limited to whole numbers.
 */
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.DTOs.Responses.WareHouse;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services;

public interface IWarehouseService
{
    Task<Warehouse> AddAsync(CreateWareHouseDto createWareHouseDto);
    Task UpdateAsync(EditWareHouseDto editWareHouseDto);
    Task<IEnumerable<WareHouseResponse>> GetAsync(GetWareHouseParams getWareHouseParams);
    Task<WareHouseResponse> GetByIdAsync(int id);
    Task DeleteAsync(int id);
    /// <summary>
    /// Only this method has ignoreInventoryCountValidation, so the increase and department variants
    /// offer no such opt-out.
    /// </summary>
    Task DecreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory, bool ignoreInventoryCountValidation = false, bool ignoreTransaction = false, bool isPurchaseFactor = false);

    Task
        IncreaseMaterialInventoryCountAsync(UpdateMaterialInventoryCountDto updateInventory,
            bool ignoreTransaction = false, bool isPurchaseFactor = false);

    Task DecreaseMaterialInventoryCountByDepartmentAsync(UpdateMaterialInventoryCountByDepartmentDto updateInventory,
        bool ignoreTransaction = false, bool isPurchaseFactor = false);

    /// <summary>
    /// wareHouseId is optional here, while the by-warehouse and by-department inquiries require
    /// their id.
    /// </summary>
    ValueTask<decimal> InventoryInquiryByCentersAsync(int materialId, int? wareHouseId = null);

    /// <summary>
    /// clinicId and officeId are both nullable, and the result is a set of warehouse ids rather
    /// than counts.
    /// </summary>
    Task<IEnumerable<int>> WareHousesReachedOrderLimitAsync(int materialId, int? clinicId, int? officeId);
    ValueTask<decimal> InventoryInquiryByDepartmentAsync(int materialId, int departmentId);

    ValueTask<decimal> InventoryInquiryByWareHouseAsync(int materialId, int wareHouseId);

    /// <summary>
    /// saveNow defaults to false, so a caller relying on the default must not expect the opposite
    /// behaviour.
    /// </summary>
    Task AddWareHouseTransactionAsync(AddWareHouseTransactionDto warehouseTransaction, bool saveNow = false);

    Task
        RollBackWareHouseOperationAsync(RollbackWarehouseOperationDto warehouseTransaction);

    Task<IEnumerable<MaterialsReachedOrderLimitResponse>> MaterialsReachedOrderLimitAsync(
        BaseCenterDto baseCenterDto);
}
