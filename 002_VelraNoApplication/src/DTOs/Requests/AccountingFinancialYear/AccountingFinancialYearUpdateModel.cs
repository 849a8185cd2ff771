namespace VelraNo.Application.DTOs.Requests.AccountingFinancialYear;

public class AccountingFinancialYearUpdateModel
{
    public class Request
    {
        public int Id { get; set; }
    }
}
