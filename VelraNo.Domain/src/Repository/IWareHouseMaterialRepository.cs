/*
 * Fetches one warehouse material by optional material, office and clinic ids, or null.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IWareHouseMaterialRepository
{
    Task<WareHouseMaterials?>GetSpecificItem(int? materialId , int? officeId , int? clinicId);
}
