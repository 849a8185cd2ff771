namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class AddTextLaboratoryGroupDto
{
    public string Labels { get; set; }
    public string NormalRanges { get; set; }
}
