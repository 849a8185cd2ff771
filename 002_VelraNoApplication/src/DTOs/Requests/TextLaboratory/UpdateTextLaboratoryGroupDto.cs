namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class UpdateTextLaboratoryGroupDto
{
    public int Id { get; set; }
    public string Labels { get; set; }
    public string NormalRanges { get; set; }
}
