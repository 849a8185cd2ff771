namespace VelraNo.Application.DTOs.Requests.DoctorSalary;

public class RegisterWorkTimeRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public string DoctorWorkTimes { get; set; }
    public string AssistantWorkTimes { get; set; }
    public string SecretaryWorkTimes { get; set; }
}
