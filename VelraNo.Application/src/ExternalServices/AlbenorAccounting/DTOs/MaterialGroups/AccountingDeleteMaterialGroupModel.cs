/*
 * Delete request naming one material group by its integer id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.MaterialGroups;

public record AccountingDeleteMaterialGroupModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
