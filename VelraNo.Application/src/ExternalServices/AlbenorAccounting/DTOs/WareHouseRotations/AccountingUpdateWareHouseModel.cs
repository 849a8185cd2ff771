/*
 * Updates a warehouse by Id with a new title, comment and department; unlike the add request, it
 * sends no stock flag, office or clinic.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public record AccountingUpdateWareHouseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string? Comment { get; set; }
        public int DepartmentId { get; set; }
    }
}
