/*
 * Gives the related-image group identified by Id a new name.
 */
namespace VelraNo.Application.DTOs.Requests.RelatedImageGroup;

public class UpdateRelatedImageGroupDto
{
    public int Id { get; set; }
    public string Name { get; set; }
}
