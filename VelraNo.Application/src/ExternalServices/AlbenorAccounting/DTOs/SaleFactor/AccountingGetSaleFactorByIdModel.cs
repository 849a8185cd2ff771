/*
 * Fetches one sale factor by id. The response gives its warehouse, sale date and description, and
 * the parties involved as optional ids: accounting person, doctor, patient, secretary and
 * assistant. It also gives the insurances, a technical amount and two lists: payments per bank and
 * detail rows.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingGetSaleFactorByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        /// <summary>The factor's number in the accounting system.</summary>
        public int? CustomId { get; set; }
        /// <summary>The account document posted for the factor, if any.</summary>
        public int? AccountDocumentId { get; set; }
        public int WareHouseId { get; set; }
        public string? Description { get; set; }
        public int? AccountingPersonId { get; set; }
        public int? DoctorId { get; set; }
        public int? PatientId { get; set; }
        public int? SecretaryId { get; set; }
        public int? AssistantId { get; set; }
        public DateTime SaleDate { get; set; }
        public int? InsuranceId { get; set; }
        public int? SupplementInsuranceId { get; set; }
        public long TechnicalAmount { get; set; }
        public List<PaymentItem> Payments { get; set; } = [];
        public List<DetailItem> SaleFactorDetails { get; set; } = [];
    }

    public record PaymentItem
    {
        public int BankId { get; set; }
        /// <summary>
        /// Payment amounts are decimals, while TechnicalAmount and the share amounts are longs.
        /// </summary>
        public decimal Amount { get; set; }
    }

    public record DetailItem
    {
        /// <summary>
        /// Each detail row points at a material insurance amount. It lists the insurance,
        /// supplement insurance and user share amounts beside the unit price, count and discount.
        /// </summary>
        public int MaterialInsuranceAmountId { get; set; }
        public decimal UnitPrice { get; set; }
        public long InsuranceShareAmount { get; set; }
        public long SupplementInsuranceShareAmount { get; set; }
        public long UserShareAmount { get; set; }
        public decimal Count { get; set; }
        public long Discount { get; set; }
    }
}
