/*
 * Fetches one material by id; the response record declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;

public record AccountingGetMaterialByIdModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
