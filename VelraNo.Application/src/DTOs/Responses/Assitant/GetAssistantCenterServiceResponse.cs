/*
 * Carries one service's price, insurance, office and clinic identity, and its assistant payout
 * settings. It has no logic: every property is set on its own, and nothing here keeps the flat
 * percent and amount fields in step with the nested AssistantCenterServiceCostResponse object for
 * the same slot.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;


namespace VelraNo.Application.DTOs.Responses.Assitant
{
    /// <summary>
    /// Financial settings of one service for an assistant, with separate nullable percent and
    /// amount pairs for holiday, morning, evening and night.
    /// </summary>
    public class GetAssistantCenterServiceResponse
    {
        public int Id { get; set; }
        public int ServiceDetailId { get; set; }
        /// <summary>
        /// The payment mode is held twice, in two different enum types: this one as
        /// ComputingDoctorServiceAmountType and PaymentMethodToAssistant as
        /// CenterServicePaymentMethodForProvider. Nothing here ties the two together.
        /// </summary>
        public ComputingDoctorServiceAmountType PaymentMethod { get; set; }
        public int? HolidayAssistantFinancialPercent { get; set; }
        public long? HolidayAssistantFinancialAmount { get; set; }
        public int CenterServiceId { get; set; }
        public string CenterName { get; set; }
        public string ServiceName { get; set; }
        public bool IsDelete { get; set; }
        public string InsuranceName { get; set; }
        public int? InsuranceId { get; set; }
        /// <summary>
        /// ServiceCost and Price are separate long fields, and this class does not derive one from
        /// the other.
        /// </summary>
        public long ServiceCost { get; set; }
        public int? ServiceDetailGroupId { get; set; }
        /// <summary>
        /// Decimal here but int in the holiday and shift variants, so only these percent fields
        /// keep fractions.
        /// </summary>
        public decimal? AssistantFinancialPercent { get; set; }
        public long? AssistantFinancialAmount { get; set; }
        /// <summary>
        /// CenterFinancialPercent is a nullable decimal, so a missing center share stays distinct
        /// from an explicit 0.
        /// </summary>
        public decimal? CenterFinancialPercent { get; set; }
        public string ServiceDetailNationalCode { get; set; }
        public int? ServiceDetailCustomId { get; set; }
        public string ServiceDetailCustomName { get; set; }
        public CenterServicePaymentMethodForProvider PaymentMethodToAssistant { get; set; }
        public int? MorningAssistantFinancialPercent { get; set; }
        public long? MorningAssistantFinancialAmount { get; set; }
        public int? EveningAssistantFinancialPercent { get; set; }
        public long? EveningAssistantFinancialAmount { get; set; }
        public int? NightAssistantFinancialPercent { get; set; }
        public long? NightAssistantFinancialAmount { get; set; }
        /// <summary>
        /// Non-nullable unlike the other percents, so it always serializes, as 0 when unset.
        /// </summary>
        public decimal CalculationBasisPercent { get; set; }
        /// <summary>
        /// Tooth and ServiceDetailCustomIds have no initializer, so they stay null until assigned,
        /// unlike the list properties of the salary and reserve-time responses, which start empty.
        /// </summary>
        public ICollection<CenterServiceDetailTeeth> Tooth { get; set; }
        public int? OfficeId { get; set; }
        public string OfficeName { get; set; }
        public int? ClinicId { get; set; }
        public string ClinicName { get; set; }
        public long Price { get; set; }
        public string Code { get; set; }
        public int? CustomCode { get; set; }
        public string CustomTitle { get; set; }
        public ICollection<ServiceDetailCustomId> ServiceDetailCustomIds { get; set; }
        public string ServiceDetailTitle { get; set; }
        /// <summary>
        /// The five nested cost objects also default to null, so a consumer must check each slot's
        /// object before reading it.
        /// </summary>
        public AssistantCenterServiceCostResponse AssistantFinancial { get; set; }
        public AssistantCenterServiceCostResponse HolidayAssistantFinancial { get; set; }
        public AssistantCenterServiceCostResponse MorningAssistantFinancial { get; set; }
        public AssistantCenterServiceCostResponse EveningAssistantFinancial { get; set; }
        public AssistantCenterServiceCostResponse NightAssistantFinancial { get; set; }
    }
}
