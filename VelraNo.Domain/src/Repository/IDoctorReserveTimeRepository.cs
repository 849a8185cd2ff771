/*
 * Loads a reserve time by id, possibly null, and lists ints for one patient's treatment period
 * within a center.
 */
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IDoctorReserveTimeRepository
{
    Task<DoctorReserveTime?> GetById(int id);
    Task<List<int>> GetTreatmentPeriodTimes(int patientId, int treatmentPeriodId, BaseCenterDto centerInfo);
}
