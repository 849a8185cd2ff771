/*
 * Pairs one monthly salary item with its amount, kept as elements of a salary setting's
 * MonthSalary list.
 */
namespace VelraNo.Domain.Entities.SalarySetting;
public class MonthSalarySetting
{
    public int MonthlySalaryItemId { get; set; }
    public long Amount { get; set; }
    public MonthlySalaryItem? MonthlySalaryItem { get; set; }
}
