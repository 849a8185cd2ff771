/*
 * Searches external doctors by name, one page at a time.
 */
namespace VelraNo.Application.DTOs.Requests.ExternalDoctor;

public class GetExternalDoctorListParams
{
    public string Name { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
