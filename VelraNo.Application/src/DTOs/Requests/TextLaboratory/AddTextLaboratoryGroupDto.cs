/*
 * A text lab group for one doctor: a title, its parameter labels and its normal ranges.
 */
namespace VelraNo.Application.DTOs.Requests.TextLaboratory;

public class AddTextLaboratoryGroupDto
{
    public string Title { get; set; }
    public int DoctorId { get; set; }
    public TextLaboratoryGroupLabelDto Labels { get; set; }
    public TextLaboratoryGroupNormalValueDto NormalRanges { get; set; }
}
