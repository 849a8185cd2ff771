/*
 * Update request that names one material insurance amount by its integer id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;

public record AccountingUpdateMaterialInsuranceAmountModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
