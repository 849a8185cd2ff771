/*
 * A doctor to add, with Salamat data and a second value as text, the create info and an optional
 * city.
 */
namespace VelraNo.Application.DTOs.Requests.Doctor;

public class AddDoctorWithSalamatInfoDto
{
    public string SalamatDoctor { get; set; }
    public string DoctorForCreateDto { get; set; }
    public CreateDoctorDto DoctorInfo { get; set; }
    public int? CityId { get; set; }
}
