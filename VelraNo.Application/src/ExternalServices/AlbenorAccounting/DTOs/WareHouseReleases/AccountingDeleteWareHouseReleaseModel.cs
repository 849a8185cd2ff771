/*
 * Delete request naming one warehouse release by its integer id.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseReleases;

public record AccountingDeleteWareHouseReleaseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
    }
}
