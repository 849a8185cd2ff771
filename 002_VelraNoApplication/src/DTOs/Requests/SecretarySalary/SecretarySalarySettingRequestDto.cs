namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class SecretarySalarySettingRequestDto
{
    public byte[] Data { get; set; }
}
