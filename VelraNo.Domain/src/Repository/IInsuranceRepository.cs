/*
 * Checks whether an insurance with the given id exists, without any center scope.
 */
namespace VelraNo.Domain.Repository;

    public interface IInsuranceRepository
{
    Task<bool> IsExist(int id);
}
