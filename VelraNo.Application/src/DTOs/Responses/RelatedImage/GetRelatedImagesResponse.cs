/*
 * Describes one image with its stored Image string and owning gallery.
 */
namespace VelraNo.Application.DTOs.Responses.RelatedImage;

public class GetRelatedImagesResponse
{
    public int Id { get; set; }
    public string Image { get; set; }
    public int GalleryId { get; set; }
}
