/*
 * Response that holds nothing but an employee job id.
 */
namespace VelraNo.Application.DTOs.Requests.Integration;

public class AddEmployeeResponse
{
    public int EmployeeJobId { get; set; }
}
