/*
 * Returns the priced result of a factor calculation: one MaterialInfo per line, the sale factor
 * detail entities, and the payments as a string.
 */
using VelraNo.Domain.Entities.MaterialSale;

namespace VelraNo.Application.DTOs.Requests.Factor;

public class CalculateFactorDetailsResponse
{
    public List<MaterialInfo> Materials { get; set; } = [];
    /// <summary>
    /// SaleFactorDetails has no initializer, unlike Materials, so it stays null unless set.
    /// </summary>
    public ICollection<global::VelraNo.Domain.Entities.MaterialSale.SaleFactorDetail> SaleFactorDetails { get; set; }
    public string SaleFactorPayments { get; set; }

    /// <summary>
    /// One priced line: the tariff, its names, the count, the unit price and the total split into
    /// the patient's, the insurer's and the supplementary insurer's shares.
    /// </summary>
    public class MaterialInfo(int materialInsuranceAmountId, string materialName, string insuranceName,
        string supplementInsuranceName, decimal count, decimal unitPrice, long price, long patientShareAmount,
        long insuranceShareAmount, long supplementInsuranceShareAmount)
    {
        /// <summary>
        /// The primary constructor sets every property once, but each keeps a public setter and can
        /// be changed afterwards.
        /// </summary>
        public int MaterialInsuranceAmountId { get; set; } = materialInsuranceAmountId;
        public string MaterialName { get; set; } = materialName;
        public string InsuranceName { get; set; } = insuranceName;
        public string SupplementInsuranceName { get; set; } = supplementInsuranceName;
        /// <summary>
        /// Count and UnitPrice are decimal while Price and the three shares are long, so fractional
        /// counts and prices come in and whole amounts go out.
        /// </summary>
        public decimal Count { get; set; } = count;
        public decimal UnitPrice { get; set; } = unitPrice;
        public long Price { get; set; } = price;
        public long PatientShareAmount { get; set; } = patientShareAmount;
        public long InsuranceShareAmount { get; set; } = insuranceShareAmount;
        public long SupplementInsuranceShareAmount { get; set; } = supplementInsuranceShareAmount;
    }
}
