/*
 * Carries one paraclinic service with its name, service type and national code.
 */
namespace VelraNo.Application.DTOs.Responses.ParaClinics;

public class ParaClinicsResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string ServiceType { get; set; }
    public string NationalCode { get; set; }
}
