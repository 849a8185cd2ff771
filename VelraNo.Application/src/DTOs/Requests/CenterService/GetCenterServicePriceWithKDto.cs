/*
 * Optional professional and technical K values for pricing the services of a clinic or office.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class GetCenterServicePriceWithKDto
{
    public int? ProfessionalK { get; set; }
    public int? TechnicalK { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
}
