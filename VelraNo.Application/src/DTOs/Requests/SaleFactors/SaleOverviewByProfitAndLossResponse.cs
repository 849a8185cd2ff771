/*
 * Result shape of the profit and loss overview: a text List and Detail rows, each with a
 * material's sale amount, count, unit names, sale date, flat, unit price, list name and income and
 * outcome.
 */
using VelraNo.Application.ExternalServices.Tamin.DarmanApiModels;

namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SaleOverviewByProfitAndLossResponse
{
    public string List { get; set; }
    public List<Detail> Details { get; set; }

    public class Detail
    {
        public int Id { get; set; }
        public string MaterialName { get; set; }
        public long SaleAmount { get; set; }
        public int Count { get; set; }
        public string MainUnitName { get; set; }
        public string SubUnitName { get; set; }
        public DateTime SaleDate { get; set; }
        public int MaterialFlatId { get; set; }
        public string MaterialFlatTitle { get; set; }
        /// <summary>
        /// UnitPrice is nullable, so a row may carry no price.
        /// </summary>
        public long? UnitPrice { get; set; }
        /// <summary>
        /// The three profit figures are held as text, not numbers, so they can't be summed without
        /// parsing.
        /// </summary>
        public string ReportingProfit { get; set; }
        public string CalculatedProfit { get; set; }
        public string ActualProfit { get; set; }
        public string ListName { get; set; }
        public long Income { get; set; }
        public long Outcome { get; set; }
    }
}
