/*
 * Declares two ways to add related images, reading a group's images by group id, and deleting
 * through a DTO rather than a bare id.
 */
using VelraNo.Application.DTOs.Requests.RelatedImage;
using VelraNo.Application.DTOs.Responses.RelatedImage;

namespace VelraNo.Application.Contracts.Services;

public interface IRelatedImageService
{
    Task AddRelatedImageWithGroupAsync(AddRelatedImageWithGroupDto addRelatedImageWithGroup);
    Task AddAsync(AddRelatedImageDto addRelatedImageDto);
    Task<IEnumerable<GetRelatedImagesResponse>> GetRelatedImagesAsync(int groupId);
    Task DeleteAsync(DeleteRelatedImageDto deleteRelatedImageDto);
}
