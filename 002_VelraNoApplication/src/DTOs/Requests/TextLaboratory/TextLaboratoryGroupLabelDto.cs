namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupLabelDto
{
    public int LaboratoryGroupId { get; set; }
    public string Parameter1Label { get; set; }
}
