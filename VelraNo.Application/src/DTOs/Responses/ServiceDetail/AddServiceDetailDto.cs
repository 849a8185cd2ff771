/*
 * Fields for adding a service detail; Title has no nullable mark, while group, label, default
 * result, lab kit and custom id are optional.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDetail;

public class AddServiceDetailDto
{
    public string Title { get; set; }
    public int? GroupId { get; set; }
    public string? NationalCode { get; set; }
    public int? ServiceDetailLabelId { get; set; }
    public int? DefaultResultId { get; set; }
    public int? LabKitId { get; set; }
    public int? CustomId { get; set; }
    public string? CustomName { get; set; }
}
