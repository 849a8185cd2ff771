/*
 * Four-column balance details sheet request: a date range, optional Type and a BalanceType text;
 * empty response.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetFourColumnsBalanceDetailsSheet
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public string? Type { get; set; }
        public string BalanceType { get; set; }
    }

    public record Response
    {
    }
}
