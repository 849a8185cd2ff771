/*
 * Asks for the salary summary of the listed secretaries in one year and month.
 */
namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

public class GetSecretarySalarySummaryRequest
{
    public int Year { get; set; }
    public int Month { get; set; }
    public List<int> SecretaryIds { get; set; }
}
