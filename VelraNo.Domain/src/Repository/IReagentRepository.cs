/*
 * Checks whether a reagent exists, either for a clinic and office or by its id alone.
 */
namespace VelraNo.Domain.Repository;

public interface IReagentRepository
{
    Task<bool> IsExist(int reagentId, int clinicId, int officeId);

    Task<bool> IsExistsAsync(int reagentId);
}
