/*
 * Fetches one material insurance amount by id; its response record declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialInsuranceAmounts;

public record AccountingGetMaterialInsuranceAmountByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
