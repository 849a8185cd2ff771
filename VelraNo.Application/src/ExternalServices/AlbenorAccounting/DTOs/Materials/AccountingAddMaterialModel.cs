/*
 * Creates a material from a title, a code and an optional barcode. The response declares no
 * members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.Materials;

public record AccountingAddMaterialModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Title { get; set; }
        public string Code { get; set; }
        public string? Barcode { get; set; }
    }

    public record Response
    {
    }
}
