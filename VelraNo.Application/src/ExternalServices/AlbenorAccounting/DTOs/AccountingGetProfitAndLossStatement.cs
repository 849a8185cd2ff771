/*
 * Profit and loss statement request over From to UpTo; the response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetProfitAndLossStatement
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
    }

    public record Response
    {
    }
}
