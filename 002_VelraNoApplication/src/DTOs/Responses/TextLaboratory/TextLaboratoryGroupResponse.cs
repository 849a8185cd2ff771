namespace VelraNo.Application.DTOs.Responses.TextLaboratory;

public class TextLaboratoryGroupResponse
{
    public int Id { get; set; }
    public string Title { get; set; }
}
