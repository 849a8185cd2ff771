namespace VelraNo.Application.DTOs.Requests.AccountingFinancialYear;

public class AccountingFinancialYearDeleteModel
{
    public class Request
    {
        public int Id { get; set; }
    }
}
