/*
 * Delete request naming one material by its integer id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;

public record AccountingDeleteMaterialModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
