/*
 * Contract for services inside shared folders: listing by params, grabbing and delivering a
 * service by id, and a reception listing that reuses the assistant center service response type.
 */
using VelraNo.Application.DTOs.Requests.SharedFolderService;
using VelraNo.Application.DTOs.Responses.SharedFolderService;
using VelraNo.Application.DTOs.Responses.Assitant;

namespace VelraNo.Application.Contracts.Services;

public interface ISharedFolderServiceService
{
    Task<IEnumerable<GetSharedFolderServiceDto>> GetServicesAsync(GetSharedFolderServiceParams request);
    Task GrabAsync(int serviceId);
    Task DeliverAsync(int serviceId);
    Task<IEnumerable<GetAssistantCenterServiceForReceptionResponse>> GetSharedFolderServiceForReceptionAsync(DTOs.Requests.SharedFolderService.GetSharedFolderServiceForReceptionParams parameters);
}
