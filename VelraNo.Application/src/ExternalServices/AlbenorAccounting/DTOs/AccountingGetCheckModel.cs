/*
 * Check list request with many filters: search text, center, person, accounting object, status,
 * several dates and an exact or similar check number, plus ordering and paging; empty response.
 */
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetCheckModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Search { get; set; }
        /// <summary>
        /// Page with a text Size sits beside the int PageSize and PageNumber further down.
        /// </summary>
        public int Page { get; set; }
        public string? Size { get; set; }
        public int CenterId { get; set; }
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public int PersonId { get; set; }
        public OrderBy? OrderBy { get; set; }
        public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
        public DateTime UpTo { get; set; }
        public int AccountingObjectId { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime IssueDate { get; set; }
        public int ExactCheckNumber { get; set; }
        /// <summary>
        /// Sits beside ExactCheckNumber, so both numbers can be sent.
        /// </summary>
        public int SimilarCheckNumber { get; set; }
        public int Status { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
    }

    public record Response
    {
    }
}
