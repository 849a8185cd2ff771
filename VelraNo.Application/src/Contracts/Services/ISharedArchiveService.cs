/*
 * Contract for sharing a patient archive, listing shared entries through a params object, and
 * removing one share by its integer id; every member is asynchronous.
 */
using VelraNo.Application.DTOs.Requests.Doctor;
using VelraNo.Application.DTOs.Requests.SharedArchive;
using VelraNo.Application.DTOs.Responses.SharedArchive;

namespace VelraNo.Application.Contracts.Services;

public interface ISharedArchiveService
{
    Task SharePatientArchiveAsync(SharePatientArchiveDto patientArchiveDto);
    Task<IEnumerable<GetSharedPatientArchiveResponse>> GetSharedArchiveAsync(GetSharedArchiveParams getSharedArchiveParams);
    Task RemoveSharedArchiveAsync(int id);
}
