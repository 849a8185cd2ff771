/*
 * Account book report request: a date range, optional type and general account, a subsidiary
 * account and accounting object, and paging; the response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetAccountBookReport
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
        public string? Type { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public int? GeneralAccountId { get; set; }
        public int SubsidiaryAccountId { get; set; }
        public int AccountingObjectId { get; set; }
    }

    public record Response
    {
    }
}
