/*
 * A recursive setting tree: each node holds its own attributes and its child settings, and both
 * lists start empty.
 */
namespace VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting;

public class GeneralHealthInfoSettingResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public ICollection<GeneralHealthInfoSettingResponseDto> Children { get; set; } = [];
    public List<GeneralHealthInfoAttributeDto> Attributes { get; set; } = [];
}
