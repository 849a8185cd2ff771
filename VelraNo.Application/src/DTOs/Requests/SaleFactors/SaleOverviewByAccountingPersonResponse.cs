/*
 * Result shape of the sales overview by accounting person. Its Detail rows carry warehouse stock
 * in and out at two unit levels, sale and payment totals, and each share of the price as amount,
 * paid part and balance. The nested tmp holds one stock movement before grouping. List starts
 * empty while Details starts null.
 */
using VelraNo.Application.ExternalServices.Tamin.DarmanApiModels;

namespace VelraNo.Application.DTOs.Requests.SaleFactors;

public class SaleOverviewByAccountingPersonResponse
{
    /// <summary>
    /// List is created empty, so rows can be added with no null check; Details has no initializer
    /// and stays null until set.
    /// </summary>
    public List<Detail> List { get; set; } = [];
    public List<Detail> Details { get; set; }

    public class Detail
    {
        /// <summary>
        /// WareHouseId is nullable here, unlike in tmp, so a row can carry no warehouse.
        /// </summary>
        public int? WareHouseId { get; set; }
        public string WareHouseName { get; set; }
        /// <summary>
        /// Input and output each keep price and count per first and second unit; prices are whole
        /// numbers while counts are decimal, so part units fit.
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
        /// The decimal InputAmount and OutputAmount totals are held apart from the per-unit prices
        /// and counts.
        /// </summary>
        public decimal InputAmount { get; set; }
        public decimal OutputAmount { get; set; }
        public int? AccountingPersonId { get; set; }
        public string AccountingPersonName { get; set; }
        public int Count { get; set; }
        public long SaleAmount { get; set; }
        public long PaidAmount { get; set; }
        public long UnpaidAmount { get; set; }
        /// <summary>
        /// Each share from here on comes as a triple: the amount, its paid part and its balance.
        /// </summary>
        public long OwnShareAmount { get; set; }
        public long OwnShareAmount_Paid { get; set; }
        public long OwnShareAmount_Balance { get; set; }
        public long InsuranceShare_OwnShareAmount { get; set; }
        public long InsuranceShare_OwnShareAmount_Paid { get; set; }
        public long InsuranceShare_OwnShareAmount_Balance { get; set; }
        public long HealthCenterCoveredInsuranceAmount { get; set; }
        public long HealthCenterCoveredInsuranceAmount_Paid { get; set; }
        public long HealthCenterCoveredInsuranceAmount_Balance { get; set; }
        public long SupplementInsuranceAmount { get; set; }
        public long SupplementInsuranceAmount_Paid { get; set; }
        public long SupplementInsuranceAmount_Balance { get; set; }
    }

    /// <summary>
    /// One stock movement of an accounting person's purchases before grouping.
    /// </summary>
    public class tmp
    {
        public int Id { get; set; }
        public int WareHouseId { get; set; }
        public string? WareHouseName { get; set; }
        public int? AccountingPersonId { get; set; }
        public string? AccountingPersonName { get; set; }
        public long InputFirstUnitPrice { get; set; }
        public long InputSecondUnitPrice { get; set; }
        public decimal InputFirstUnitCount { get; set; }
        public decimal InputSecondUnitCount { get; set; }
        public long OutputFirstUnitPrice { get; set; }
        public long OutputSecondUnitPrice { get; set; }
        public decimal OutputFirstUnitCount { get; set; }
        public decimal OutputSecondUnitCount { get; set; }
    }
}
