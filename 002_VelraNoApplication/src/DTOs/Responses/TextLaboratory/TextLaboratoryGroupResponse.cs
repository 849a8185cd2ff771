namespace VelraNo.Application.DTOs.Responses.TextLaboratory;

public class TextLaboratoryGroupResponse
{
}
