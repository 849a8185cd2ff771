namespace VelraNo.Application.DTOs.Responses.Doctor;

public class SingleDoctorResponse
{
    public int Id { get; set; }
}
