namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class TextLaboratoryGroupLabelDto
{
    public int LaboratoryGroupId { get; set; }
}
