/*
 * A new financial year for a clinic or office with its start and end dates; IsHalfYear is held as
 * an int.
 */
namespace VelraNo.Application.DTOs.Requests.AccountingFinancialYear;

public class AddAccountingFinancialYearDto
{
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public int IsHalfYear { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
}
