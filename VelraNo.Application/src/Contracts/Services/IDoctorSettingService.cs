/*
 * Declares doctor setting operations: update from a DTO, and read by doctor id returning
 * DoctorSettingForResponse.
 */
using VelraNo.Application.DTOs.Requests.DoctorSetting;
using VelraNo.Application.DTOs.Responses.DoctorSetting;

namespace VelraNo.Application.Contracts.Services
{
    public interface IDoctorSettingService
    {
        Task UpdateDoctorSettingAsync(UpdateDoctorSettingDto updateDoctorSettingDto);
        Task<DoctorSettingForResponse> GetDoctorSettingAsync(int doctorId);
    }
}
