/*
 * Returns an unexecuted query of custom patient ids for several patients in one center, so callers
 * can compose it further before it runs.
 */
using VelraNo.Domain.Entities.CustomId;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface ICustomPatientIdRepository
{
    public IQueryable<CustomPatientId> GetAllByPatientId(List<int> patientIds, BaseCenterDto centerInfo);
}
