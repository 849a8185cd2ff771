/*
 * Declares create, update, delete, paged list, Excel export and single-record lookup for warehouse
 * rotations.
 */
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IWareHouseRotationService
{
    Task<WarehouseRotation> CreateAsync(CreateWareHouseRotationDto request);
    Task<PagedList<GetWarehouseRotationListResponse>> GetAsync(GetWarehouseRotationParams request);
    Task<MemoryStream> ExportToExcelAsync(GetWarehouseRotationParams request);
    /// <summary>
    /// Overloads GetAsync so that an int id returns one detailed response and the params object
    /// returns a paged list.
    /// </summary>
    Task<GetWarehouseRotationResponse> GetAsync(int id);
    Task<WarehouseRotation> UpdateAsync(UpdateWareHouseRotationDto request);
    Task DeleteAsync(int id);
}
