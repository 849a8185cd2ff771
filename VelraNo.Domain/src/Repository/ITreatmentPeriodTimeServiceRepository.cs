using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface ITreatmentPeriodTimeServiceRepository
{
    /// <summary>
    /// Loads the service together with its treatment period time.
    /// </summary>
    Task<TreatmentPeriodTimeService?> GetWithTreatmentPeriodTime(int id);
}
