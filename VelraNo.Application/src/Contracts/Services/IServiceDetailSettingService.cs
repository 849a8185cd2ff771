/*
 * Service detail settings: update by request, and read filtered by service name.
 */
using VelraNo.Application.DTOs.Requests.ServiceDetailSetting;

namespace VelraNo.Application.Contracts.Services;

public interface IServiceDetailSettingService
{
    Task UpdateAsync(UpdateServiceDetailSettingRequest request);
    Task<IEnumerable<GetServiceDetailSettingResponse>> GetAsync(string serviceName);
}
