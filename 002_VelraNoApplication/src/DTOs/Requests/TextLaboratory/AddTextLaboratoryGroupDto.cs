namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class AddTextLaboratoryGroupDto
{
    public TextLaboratoryGroupLabelDto Labels { get; set; }
    public TextLaboratoryGroupNormalValueDto NormalRanges { get; set; }
}
