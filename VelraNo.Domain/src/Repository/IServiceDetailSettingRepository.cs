/*
 * Returns per-center service detail settings as a map from int key to decimal value.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IServiceDetailSettingRepository
{
    Task<Dictionary<int, decimal>> GetByCenter(BaseCenterDto centerInfo);
}
