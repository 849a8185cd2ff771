namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupNormalValueDto
{
    public int LaboratoryGroupId { get; set; }
}
