namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class DoctorSalarySettingRequestDto
{
    public byte[] Data { get; set; }
}
