/*
 * General ledger request for one accounting object over From to UpTo, paged by PageSize and
 * PageNumber; the response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGeneralLedger
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public int AccountingObjectId { get; set; }
    }

    public record Response
    {
    }
}
