/*
 * Loads an office by its int id, or only its name from a string center id.
 */
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Repository;

public interface IOfficeRepository
{
    Task<string> GetName(string centerId);
    Task<Office> GetById(int id);
}
