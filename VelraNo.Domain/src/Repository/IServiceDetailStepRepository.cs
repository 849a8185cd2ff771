/*
 * Counts service detail steps for an id and checks existence, both with center info.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IServiceDetailStepRepository
{
    Task<int> GetCount(int id, BaseCenterDto centerInfo);
    Task<bool>IsExist(int id, BaseCenterDto centerInfo);
}
