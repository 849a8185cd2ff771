/*
 * Maps an array of doctor ids to a flat list of service detail ids.
 */
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Domain.Repository;

public interface IAutoAddDoctorCenterServiceRepository
{
    Task<List<int>> GetServiceDetailsIdByDoctorId(int[] doctorIds);
}
