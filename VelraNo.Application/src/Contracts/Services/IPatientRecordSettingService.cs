/*
 * Declares reading and updating patient record settings.
 */
using VelraNo.Application.DTOs.Requests.PatientRecord;
using VelraNo.Application.DTOs.Requests.PatientRecordSetting;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientRecordSettingService
{
    Task UpdateAsync(UpdatePatientRecordSettingDto request);

    /// <summary>
    /// Settings are fetched by doctor id, not by a setting id.
    /// </summary>
    Task<GetPatientRecordSettingResponse> GetAsync(int doctorId);
}
