/*
 * Lists the related images to delete; Ids is nullable, so it may be absent.
 */
namespace VelraNo.Application.DTOs.Requests.RelatedImage;

public class DeleteRelatedImageDto
{
    public List<int>? Ids { get; set; }
}
