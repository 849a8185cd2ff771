/*
 * Wraps several secretary salary setting updates so they travel in one request.
 */
namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class SecretarySalarySettingRequestDto
{
    public List<UpdateSecretarySalarySettingRequest> Data { get; set; }
}
