/*
 * Delete request naming one material unit type by its integer id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;

public record AccountingDeleteMaterialUnitTypeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
