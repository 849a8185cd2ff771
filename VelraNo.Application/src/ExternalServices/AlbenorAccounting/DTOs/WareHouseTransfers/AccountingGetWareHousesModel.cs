/*
 * Request for the accounting server's warehouses, filtered by department and optionally by office
 * or clinic; it also carries a title, comment and stock flag, and its Response has no members.
 */
namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingGetWareHousesModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int DepartmentId { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string? Comment { get; set; }
        public bool IsStock { get; set; }
    }

    public record Response
    {
    }
}
