/*
 * A record for one health info group that nests its child groups in Children, so a whole group
 * tree can be returned as one object.
 */
namespace VelraNo.Application.DTOs.Responses.GeneralHealthInfoGroup;

public record GetGeneralHealthInfoGroupDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public int? ParentId { get; set; }
    public int? CategoryId { get; set; }
    public ICollection<GetGeneralHealthInfoGroupDto> Children { get; set; } = [];
}
