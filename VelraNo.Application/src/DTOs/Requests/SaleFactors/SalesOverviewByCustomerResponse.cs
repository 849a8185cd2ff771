/*
 * Result shape of the sales overview by customer: Detail rows in List, the text fields Reports,
 * FilterInfo and Customers, and two whole-number totals, Sum and OthersSum.
 */
namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SalesOverviewByCustomerResponse
{
    /// <summary>
    /// List starts empty, so rows may be added without creating it.
    /// </summary>
    public List<Detail> List { get; set; } = [];
    public string Reports { get; set; }
    public string FilterInfo { get; set; }
    public string Customers { get; set; }
    public long Sum { get; set; }
    public long OthersSum { get; set; }

    public class Detail
    {
        public int Id { get; set; }
        public string CustomerName { get; set; }
        public long BalanceAtStart { get; set; }
        public long SaleAmount { get; set; }
        public long PaidAmount { get; set; }
        public int AccountId { get; set; }
        public string AccountingCode { get; set; }
        /// <summary>
        /// These three sale totals are text, beside the numeric SaleAmount and PaidAmount.
        /// </summary>
        public string TotalSales { get; set; }
        public string TotalReturns { get; set; }
        public string NetSales { get; set; }
    }
}
