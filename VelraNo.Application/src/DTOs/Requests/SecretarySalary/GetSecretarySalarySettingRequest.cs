/*
 * Picks one secretary's salary setting by id, year and month.
 */
namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class GetSecretarySalarySettingRequest
{
    public int SecretaryId { get; set; }
    public int Year { get; set; }
    public int Month { get; set; }
}
