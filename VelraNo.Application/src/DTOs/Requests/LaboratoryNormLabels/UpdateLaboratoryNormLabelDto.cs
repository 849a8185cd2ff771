/*
 * Holds the Id of the norm label and its new title.
 */
namespace VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;

public class UpdateLaboratoryNormLabelDto
{
    public int Id { get; set; }
    public string Title { get; set; }
}
