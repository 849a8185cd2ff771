
/*
 * Request and response shapes for financial year lookup: search text and paging go in, and a
 * Response holds one year's id, title, dates and active state.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingFinancialYearGetModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Search { get; set; }
        public int Page { get; set; }
        /// <summary>
        /// Text, unlike the int Page.
        /// </summary>
        public string? Size { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreateDate { get; set; }
    }
}
