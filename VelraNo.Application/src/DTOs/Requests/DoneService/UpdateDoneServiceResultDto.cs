/*
 * Lab result update: per-test items in Results, plus a sample id, a done service id and two flags.
 */
namespace VelraNo.Application.DTOs.Requests.DoneService;

public class UpdateDoneServiceResultDto
{
    public List<UpdateDoneServiceResultItemDto> Results { get; set; }
    public int SampleId { get; set; }
    public bool Result { get; set; }
    public bool IsAbnormal { get; set; }
    public int DoneServiceId { get; set; }
}
