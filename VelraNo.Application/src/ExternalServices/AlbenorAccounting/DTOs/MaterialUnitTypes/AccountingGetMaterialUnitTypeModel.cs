/*
 * Fetches one material unit type by id; its response record declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;

public record AccountingGetMaterialUnitTypeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }

    public record Response
    {
    }
}
