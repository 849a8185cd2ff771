/*
 * Links the gallery items listed in GalleryId to the group given by GroupId.
 */
namespace VelraNo.Application.DTOs.Requests.RelatedImage;

public class AddRelatedImageDto
{
    public List<int> GalleryId { get; set; }
    public int GroupId { get; set; }
}
