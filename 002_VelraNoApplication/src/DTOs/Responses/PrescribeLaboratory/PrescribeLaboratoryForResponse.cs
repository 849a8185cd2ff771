namespace VelraNo.Application.DTOs.Responses.PrescribeLaboratory;

public class PrescribeLaboratoryForResponse
{
}
