/*
 * Reads a center's service details: single records by id, filtered lists, a projected
 * ServiceDetailModel, and id mappings that include auto-added services under an optional insurance
 * contract.
 */
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Models;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface ICenterServiceDetailRepository
{
    Task<CenterServiceDetail> FindById(int id);
    Task<CenterServiceDetail> GetById(int id);
    Task<List<CenterServiceDetail>> GetAllByFilter(List<int> commonServiceDetailIds, CenterServiceDetailFilterModel model, BaseCenterDto centerInfo);
    Task<ServiceDetailModel> GetServiceDetail(int centerServiceDetailId, BaseCenterDto centerInfo);
    /// <summary>
    /// Returns one hour count for the whole list of center service details, not one value per item.
    /// </summary>
    Task<int> GetTurnaroundTimeInHours(List<int> centerServiceDetailIds);
    Task<List<int>> GetServiceDetailIds(List<int> centerServiceDetailIds);
    Task<List<int>> GetAutoAddServices(List<int> serviceDetailIds, int? insuranceContractId);
}
