/*
 * A flat setting for one group: its id, its name and its attribute list, which starts empty.
 */
namespace VelraNo.Application.DTOs.Responses.GeneralHealthInfoSetting;

public class GeneralHealthInfoSettingByGroupIdResponseDto
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public List<GeneralHealthInfoAttributeDto> Attributes { get; set; } = [];
}
