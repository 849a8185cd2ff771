namespace VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;

public class UpdateLaboratoryNormLabelDto
{
}
