/*
 * Holds the filters and paging used to list a warehouse's rotations on the accounting server, and
 * the row shape each listed rotation comes back in.
 */
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseRotations;

public record AccountingGetWareHouseRotationsModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int DepartmentId { get; set; }
        public int WareHouseId { get; set; }
        public OrderBy? OrderBy { get; set; }
        /// <summary>
        /// Named in full with global:: so that the Gallery OrderType is the one used.
        /// </summary>
        public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
        /// <summary>
        /// UpTo/From and StartDate/EndDate are non-nullable, so a pair left unset holds
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime UpTo { get; set; }
        public DateTime From { get; set; }
        /// <summary>
        /// PageNum is a string, unlike PageSize, which is a nullable int.
        /// </summary>
        public string PageNum { get; set; }
        public int? PageSize { get; set; }
        public string Sorts { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// A warehouse rotation as the accounting server lists it: the columns of its export.
    /// </summary>
    public record Response
    {
        public int Id { get; set; }
        public string WarehouseTitle { get; set; }
        public DateTime Date { get; set; }
        public string? Description { get; set; }
        /// <summary>
        /// Both counts are decimal, so fractional quantities are kept.
        /// </summary>
        public decimal DeductionCount { get; set; }
        public decimal AdditionCount { get; set; }
    }
}
