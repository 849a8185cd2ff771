/*
 * Result shape of the overview by warehouse: a text List and Detail rows, each one warehouse's
 * stock in and out.
 */
using VelraNo.Application.ExternalServices.Tamin.DarmanApiModels;

namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SaleOverviewByWareHouseResponse
{
    public string List { get; set; }
    public List<Detail> Details { get; set; }

    public class Detail
    {
        public int WareHouseId { get; set; }
        public string WareHouseName { get; set; }
        /// <summary>
        /// In and out each keep price and count per first and second unit; prices are whole
        /// numbers, counts decimal.
        /// </summary>
        public long InputFirstUnitPrice { get; set; }
        public long InputSecondUnitPrice { get; set; }
        public decimal InputFirstUnitCount { get; set; }
        public decimal InputSecondUnitCount { get; set; }
        public long OutputFirstUnitPrice { get; set; }
        public long OutputSecondUnitPrice { get; set; }
        public decimal OutputFirstUnitCount { get; set; }
        public decimal OutputSecondUnitCount { get; set; }
        /// <summary>
        /// The decimal InputAmount and OutputAmount totals stand apart from the per-unit fields.
        /// </summary>
        public decimal InputAmount { get; set; }
        public decimal OutputAmount { get; set; }
    }
}
