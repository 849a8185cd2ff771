/*
 * Shapes of the per-customer sales overview: the request names a From to UpTo range, and the
 * response reuses the program's own detail rows beside text fields and two long totals.
 */
using VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting;

public record AccountingSalesOverviewByCustomerModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public DateTime UpTo { get; set; }
    }

    /// <summary>The server's sales per customer, in the shape the program's overview takes.</summary>
    public record Response
    {
        /// <summary>
        /// Starts as an empty list, so a newly built response does not hold null here.
        /// </summary>
        public List<VelraNo.Application.DTOs.Requests.SaleFactors.SalesOverviewByCustomerResponse.Detail> List { get; set; } = [];
        public string Reports { get; set; }
        public string FilterInfo { get; set; }
        public string Customers { get; set; }
        public long Sum { get; set; }
        public long OthersSum { get; set; }
    }
}
