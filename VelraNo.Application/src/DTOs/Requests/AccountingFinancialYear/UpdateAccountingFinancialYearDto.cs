/*
 * New half-year value and dates for the financial year with this Id; it carries no clinic or
 * office id.
 */
namespace VelraNo.Application.DTOs.Requests.AccountingFinancialYear;

public class UpdateAccountingFinancialYearDto
{
    public int Id { get; set; }
    public int IsHalfYear { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
