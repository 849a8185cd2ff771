/*
 * Reads material insurance amounts: one by id, all amounts for several materials along with their
 * insurance, and a supplementary insurance model by id.
 */
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Models;

namespace VelraNo.Domain.Repository;

public interface IMaterialInsuranceAmountRepository
{
    Task<MaterialInsuranceAmount> FindAsync(int id);
    Task<List<MaterialInsuranceAmount>> GetWithInsurance(List<int> materialIds);

    Task<SupplementInsuranceModel>
        GetSupplementInsurance(int id);
}
