namespace VelraNo.Application.DTOs.Requests.Clinic;

public class ClinicDto
{
    public int? CityId { get; set; }
    public string Logo { get; set; }
    public int Id { get; set; }
}
