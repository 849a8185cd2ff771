/*
 * Maps an optional department id to its AppEnums.DepartmentType value.
 */
using VelraNo.Shared;

namespace VelraNo.Domain.Repository;

public interface IDepartmentRepository
{
    Task<AppEnums.DepartmentType> GryDepartmentType(int? id);
}
