using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.DTOs.Responses.Assitant;

namespace VelraNo.Application.Contracts.Services;

public interface IAssistantCenterServiceService
{
    /// <summary>
    /// Links assistants to center services: adding, updating, deleting and copying those links, and
    /// listing them. Listing works either by parameters or in a separate shape for reception. Each
    /// operation takes its own request DTO.
    /// </summary>
    Task AddAssistantCenterServiceAsync(AddAssistantCenterServiceDto addAssistantCenterServiceDto);
    Task DeleteAssistantCenterServiceAsync(DeleteAssistantCenterServiceRequestDto request);

    Task<IEnumerable<GetAssistantCenterServiceResponse>> GetServicesAsync(
        GetAssistantCenterServiceIdParams parameters);

    Task<IEnumerable<GetAssistantCenterServiceForReceptionResponse>> GetAssistantCenterServicesForReceptionAsync(
        GetAssistantCenterServicesForReceptionParams request);

    Task CopyAssistantCenterServicesAsync(CopyAssistantServiceDto copyDoctorServiceDto);
    Task UpdateAssistantCenterServiceAsync(UpdateAssistantCenterServiceDto request);
}
