namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupNormalValueDto
{
    public int LaboratoryGroupId { get; set; }
    public string Parameter1Min { get; set; }
    public string Parameter1Max { get; set; }
}
