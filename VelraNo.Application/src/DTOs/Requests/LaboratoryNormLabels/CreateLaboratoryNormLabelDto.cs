/*
 * Only a title is needed to create a norm label.
 */
namespace VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;

public class CreateLaboratoryNormLabelDto
{
    public string Title { get; set; }
}
