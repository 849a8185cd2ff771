/*
 * Delete request naming one sale factor by its integer id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.SaleFactor;

public record AccountingDeleteSaleFactorModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
