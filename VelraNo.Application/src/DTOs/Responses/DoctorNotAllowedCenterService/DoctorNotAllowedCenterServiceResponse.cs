/*
 * Pairs a service detail with an insurance, by id and by name, for a doctor's not-allowed list.
 */
namespace VelraNo.Application.DTOs.Responses.DoctorNotAllowedCenterService;

public class DoctorNotAllowedCenterServiceResponse
{
    public int Id { get; set; }
    public int ServiceDetailId { get; set; }
    public int InsuranceId { get; set; }
    public string InsuranceName { get; set; }
    public string ServiceName { get; set; }
}
