/*
 * Holds the filters for listing warehouse transfers on the accounting server, and the row shape
 * each listed transfer comes back in, which has titles and user names in place of ids.
 */
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs.WareHouseTransfers;

public record AccountingGetWareHouseTransfersModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public int Id { get; set; }
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public int? DepartmentId { get; set; }
        /// <summary>
        /// Only the source warehouse and the organisational ids are nullable;
        /// DestinationWareHouseId, TransfereeUserId and DeliveryUserId hold 0 when unset.
        /// </summary>
        public int? SourceWareHouseId { get; set; }
        public int DestinationWareHouseId { get; set; }
        public int TransfereeUserId { get; set; }
        public int DeliveryUserId { get; set; }
        public string Name { get; set; }
        public OrderBy? OrderBy { get; set; }
        /// <summary>
        /// Named in full with global:: so that the Gallery OrderType is the one used.
        /// </summary>
        public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
        /// <summary>
        /// The request offers two date ranges: UpTo/From as non-nullable DateTime, which default to
        /// MinValue, and FromDate/ToDate as optional text.
        /// </summary>
        public DateTime UpTo { get; set; }
        public DateTime From { get; set; }
        public string? FromDate { get; set; }
        public string? ToDate { get; set; }
    }

    /// <summary>
    /// A transfer as the accounting server lists it: the columns of its export.
    /// </summary>
    public record Response
    {
        public int Id { get; set; }
        public string SourceWarehouseTitle { get; set; }
        public string DestinationWareHouseTitle { get; set; }
        public string DeliveryUserName { get; set; }
        public string TransfereeUserName { get; set; }
        public DateTime TransferDate { get; set; }
        public int? AccountDocumentId { get; set; }
    }
}
