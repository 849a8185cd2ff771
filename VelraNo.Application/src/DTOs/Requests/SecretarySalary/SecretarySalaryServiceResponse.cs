namespace VelraNo.Application.DTOs.Requests.SecretarySalary;

/// <summary>
/// A service a secretary is paid for in a month: a fixed amount or a percentage of it; Title is
/// the service's title on the way back.
/// </summary>
public class SecretarySalaryServiceResponse
{
    public int ServiceDetailId { get; set; }
    public long FixedAmount { get; set; }
    public float Percentage { get; set; }
    public string? Title { get; set; }
}
