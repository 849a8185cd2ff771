namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingFinancialYearDeleteModel
{
    /// <summary>
    /// Id names the financial year in the request path.
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
