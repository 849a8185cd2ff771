/*
 * Holds the center's and the user's shares of an amount; only the user's share may be null, and
 * UserPrecent keeps the user's percent as a decimal.
 */
namespace VelraNo.Application.DTOs.Responses.Salary;

public class CalculateUserAndCenterSalaryResponse
{
    public long CenterShareAmount { get; set; }
    public long? UserShareAmount { get; set; }
    public decimal UserPrecent { get; set; }
}
