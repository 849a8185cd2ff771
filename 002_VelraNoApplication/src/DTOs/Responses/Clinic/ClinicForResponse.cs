namespace VelraNo.Application.DTOs.Responses.Clinic;

public class ClinicForResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
    public int CityId { get; set; }
    public string Logo { get; set; }
}
