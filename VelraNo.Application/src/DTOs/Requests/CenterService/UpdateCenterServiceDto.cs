/*
 * New cost, insurance and patient percents and a comment for the center service with this Id.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class UpdateCenterServiceDto
{
    public int Id { get; set; }
    public long ServiceCost { get; set; }
    public float InsurancePercent { get; set; }
    public float PatientPercent { get; set; }
    public string Comment { get; set; }
}
