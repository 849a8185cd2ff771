namespace VelraNo.Application.DTOs.Requests.AccountingFinancialYear;

public class UpdateAccountingFinancialYearDto
{
}
