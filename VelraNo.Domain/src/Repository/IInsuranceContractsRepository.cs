/*
 * Finds an insurance contract by id, possibly null, or only checks that it exists.
 */
using VelraNo.Domain.Entities.CenterService;

namespace VelraNo.Domain.Repository;

public interface IInsuranceContractsRepository
{
    Task<InsuranceContract?> FindById(int id);
    Task<bool> IsExist(int id);
}
