
/*
 * Copies the listed center services to the listed offices and clinics.
 */
namespace VelraNo.Application.DTOs.Requests.CenterService;

public class CopyCenterServiceDto
{
    public List<int> Offices { get; set; }
    public List<int> Clinics { get; set; }
    public List<int> CenterServiceIds { get; set; }
}
