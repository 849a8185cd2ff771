/*
 * Fetches one material group by id; the response record declares no members to receive fields.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;

public record AccountingGetMaterialGroupByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
