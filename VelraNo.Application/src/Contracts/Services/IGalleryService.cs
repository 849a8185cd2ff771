/*
 * Gallery contract: AddGalleryAsync defaults useTransaction to true, listing is paged through
 * GetGalleriesPrams, and deletion takes a DeleteCenterObject rather than a plain id. Image types
 * can be narrowed by an optional expertiseId, GetGalleryDates returns DateTime values, and
 * CheckDuplicateFileNameAsync returns a list of strings.
 */
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Responses.Gallery;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IGalleryService
{
    Task AddGalleryAsync(AddGalleryImageDto request, bool useTransaction = true);
    Task<PagedList<GalleryForResponse>> GetGalleriesAsync(GetGalleriesPrams getGalleriesPrams);
    Task<GalleryForResponse> GetGalleryAsync(int id);
    Task UpdateGalleryAsync(UpdateGalleryDto updateGalleryDto);
    Task DeleteGalleryAsync(DeleteCenterObject id);
    Task<IEnumerable<GalleryImageTypeForResponse>> GetGalleryImageTypeAsync(int? expertiseId = null);
    Task<IEnumerable<DateTime>> GetGalleryDates(GetGalleryDatesParams getGalleryDatesParams);
    Task<List<string>> CheckDuplicateFileNameAsync(CheckDuplicateFileNameRequestDto request);
}
