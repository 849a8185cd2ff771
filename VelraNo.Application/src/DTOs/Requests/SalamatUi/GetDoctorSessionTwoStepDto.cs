/*
 * Second step of a doctor session request: session id and OTP code.
 */
namespace VelraNo.Application.DTOs.Requests.SalamatUi;

public class GetDoctorSessionTwoStepDto
{
    public string SessionId { get; set; }
    public int OtpCode { get; set; }
}
