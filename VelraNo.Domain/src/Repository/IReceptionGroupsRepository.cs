/*
 * Checks whether a reception group id exists within the given center.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IReceptionGroupsRepository
{
    Task<bool> IsExist(int id, BaseCenterDto centerInfo);
}
