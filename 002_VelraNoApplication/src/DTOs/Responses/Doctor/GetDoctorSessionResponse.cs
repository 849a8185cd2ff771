namespace VelraNo.Application.DTOs.Responses.Doctor;

public class GetDoctorSessionResponse
{
    public string? Session { get; set; }
    public bool IsTwoStep { get; set; }
}
