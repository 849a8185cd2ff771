/*
 * Creates a material unit type from a title, a description and an editable flag. Its response
 * declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialUnitTypes;

public record AccountingAddMaterialUnitTypeModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public bool IsEditable { get; set; }
    }

    public record Response
    {
    }
}
