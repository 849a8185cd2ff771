/*
 * Add request and response for a material insurance amount; neither declares members beyond the
 * access token.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;

public record AccountingAddMaterialInsuranceAmountModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
    }

    public record Response
    {
    }
}
