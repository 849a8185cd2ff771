/*
 * Looks up insurance amounts for one material and insurance at a center as of a document date.
 * Optional clinic, office and department ids narrow the lookup. Each response row names the
 * material and insurance pair. For the basic insurance it gives a payment method, a percent, a
 * payment ceiling and a fixed amount. It gives the same set for an optional supplement insurance.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;

public record AccountingGetMaterialInsuranceAmountsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }
        public int CenterId { get; set; }
        public int MaterialId { get; set; }
        public int InsuranceId { get; set; }
        public DateTime DocumentDate { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public int MaterialId { get; set; }
        public string? MaterialName { get; set; }
        public int InsuranceId { get; set; }
        public string? InsuranceName { get; set; }
        public int? SupplementInsuranceId { get; set; }
        public string? SupplementInsuranceName { get; set; }
        public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
        public float InsurancePercent { get; set; }
        public long InsurancePaymentCeiling { get; set; }
        public long InsuranceFixedAmount { get; set; }
        /// <summary>
        /// Nullable like SupplementInsuranceId. The supplement percent, ceiling and fixed amount
        /// below are plain values that default to zero when unset.
        /// </summary>
        public ComputingDoctorServiceAmountType? SupplementInsurancePaymentMethod { get; set; }
        public float SupplementInsurancePercent { get; set; }
        public long SupplementInsurancePaymentCeiling { get; set; }
        public long SupplementInsuranceFixedAmount { get; set; }
    }
}
