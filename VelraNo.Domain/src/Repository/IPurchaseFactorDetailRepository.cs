/*
 * Lists ids of expired purchase factor details, filtered by optional material, office and clinic.
 */
namespace VelraNo.Domain.Repository;

public interface IPurchaseFactorDetailRepository
{
    Task<List<int>> GatExpiredIds(int? materialId, int? officeId, int? clinicId);
}
