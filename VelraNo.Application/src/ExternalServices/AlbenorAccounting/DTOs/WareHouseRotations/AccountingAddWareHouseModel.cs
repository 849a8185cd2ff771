/*
 * Request body that creates a warehouse on the accounting server for a department, optionally
 * under an office or clinic; its Response declares no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public record AccountingAddWareHouseModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public string Title { get; set; }
        public string? Comment { get; set; }
        public bool IsStock { get; set; }
        public int DepartmentId { get; set; }
        public int? OfficeId { get; set; }
        public int? ClinicId { get; set; }
    }

    public record Response
    {
    }
}
