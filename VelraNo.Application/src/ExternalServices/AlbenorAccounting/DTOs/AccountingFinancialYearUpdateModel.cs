namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingFinancialYearUpdateModel
{
    /// <summary>
    /// Id names the financial year in the request path.
    /// </summary>
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int IsHalfYear { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
