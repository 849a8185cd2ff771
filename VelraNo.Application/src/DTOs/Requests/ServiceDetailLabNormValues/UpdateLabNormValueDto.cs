/*
 * Carries normal values for a service, a lab kit or both; each id is nullable.
 */
namespace VelraNo.Application.DTOs.Requests.ServiceDetailLabNormValues;

public class UpdateLabNormValueDto
{
    public int? ServiceDetailId { get; set; }
    public int? LabKitId { get; set; }
    public List<LabNormValueItem> NormValues { get; set; }
}
