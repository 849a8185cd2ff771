/*
 * Looks up doctor-to-service links within a center: one record for a doctor and service detail
 * pair, or a list of ints for several doctors.
 */
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IDoctorCenterServiceRepository
{
    Task<DoctorCenterService> GetByDoctorAndServiceDetail(int doctorId, int serviceDetailId, BaseCenterDto centerInfo);
    Task<List<int>> GetByDoctorIds(int[] doctorIds, BaseCenterDto centerInfo);
}
