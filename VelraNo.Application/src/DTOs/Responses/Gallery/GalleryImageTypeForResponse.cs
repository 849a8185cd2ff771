/*
 * Pairs a gallery image type id with its title.
 */
namespace VelraNo.Application.DTOs.Responses.Gallery;

public class GalleryImageTypeForResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
}
