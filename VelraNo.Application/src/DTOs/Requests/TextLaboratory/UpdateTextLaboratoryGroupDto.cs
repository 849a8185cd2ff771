/*
 * Updates the text laboratory group with this Id: its title, labels and normal ranges in one
 * request.
 */
namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class UpdateTextLaboratoryGroupDto
{
    public int Id { get; set; }
    public string Title { get; set; }
    public TextLaboratoryGroupLabelDto Labels { get; set; }
    public TextLaboratoryGroupNormalValueDto NormalRanges { get; set; }
}
