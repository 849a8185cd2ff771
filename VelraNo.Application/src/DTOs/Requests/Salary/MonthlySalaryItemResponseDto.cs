/*
 * One monthly salary item: its id, its title and a whole-number amount.
 */
namespace VelraNo.Application.DTOs.Requests.Salary;

public class MonthlySalaryItemResponseDto
{
    public string Title { get; set; }
    public int MonthlySalaryItemId { get; set; }
    public long Amount { get; set; }
}
