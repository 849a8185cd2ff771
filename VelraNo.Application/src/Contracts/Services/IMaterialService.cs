/*
 * Declares material catalogue and warehouse operations: material CRUD, warehouse and department
 * listings, kardex history, pricing and order limits. GetWareHouseMaterialsParams serves both the
 * paged warehouse listing and the Excel export, so one filter object can drive the on-screen rows
 * and the exported file.
 */
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Responses.Material;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IMaterialService
{
	Task<Material> AddAsync(CreateMaterialDto request);

	Task UpdateAsync(EditMaterialDto request);

	Task<IEnumerable<MaterialListForResponse>> GetMaterialsAsync(string name);

	Task<MaterialForResponse> GetMaterialAsync(int id);

	Task DeleteAsync(int id);

	Task UpdateOrderLimitAsync(UpdateCenterOrderLimit updateCenterOrderLimit);

	Task<PagedList<GetWareHouseMaterialResponse>> GetWareHouseMaterials(GetWareHouseMaterialsParams request);

	/// <summary>
	/// Returns the export as a MemoryStream built from the same params type as
	/// GetWareHouseMaterials.
	/// </summary>
	Task<MemoryStream> ExportToExcelAsync(GetWareHouseMaterialsParams request);

	Task<IEnumerable<GetDepartmentMaterialResponse>>
		GetDepartmentMaterials(int departmentId, string name);

	Task<PagedList<GetMaterialKardexResponse>> GetMaterialKardex(GetMaterialKardexParams getParams);
	/// <summary>
	/// Returns the price as a decimal chosen by the fields of GetMaterialPriceDto.
	/// </summary>
	Task<decimal> GetMaterialPriceAsync(GetMaterialPriceDto getMaterialPriceDto);

	Task UpdateMaterialSalePriceAsync(UpdateMaterialPriceDto updateMaterialPriceDto);

	/// <summary>
	/// Unlike GetWareHouseMaterials, returns an unpaged List scoped by a warehouse id and search
	/// string q.
	/// </summary>
	Task<List<WarehouseMaterialSelectListItemDto>>
		GetWareHouseMaterialsSelectListAsync(int wareHouseId, string q);
}
