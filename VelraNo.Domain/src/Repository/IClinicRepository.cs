/*
 * Loads a clinic by its int id, or only its name from a string center id.
 */
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Domain.Repository;

public interface IClinicRepository
{
    Task<string> GetName(string centerId);
    Task<Clinic> GetById(int id);
}
