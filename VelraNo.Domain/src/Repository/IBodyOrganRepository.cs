/*
 * Checks whether a body organ with the given id exists, without any center scope.
 */
namespace VelraNo.Domain.Repository;

public interface IBodyOrganRepository
{
    Task<bool> IsExist(int id);
}
