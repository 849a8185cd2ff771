/*
 * Installment list request and response: filters on a From to UpTo range, accounting object, due
 * date range, overdue, paid and settled, with ordering and paging; each Response is one plan whose
 * parts add IsPaid to the update model's part.
 */
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.ExternalServices.AlbenorAccounting.DTOs;

public record AccountingGetInstallmentModel
{
    public record Request : BaseAlbenorAccountingRequest
    {
        public DateTime From { get; set; }
        public OrderBy? OrderBy { get; set; }
        public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
        public DateTime UpTo { get; set; }
        public int AccountingObjectId { get; set; }
        public DateTime DuDateFrom { get; set; }
        public DateTime DuDateUpTo { get; set; }
        public bool? Overdue { get; set; }
        public long Paid { get; set; }
        /// <summary>
        /// Text, while Paid above is a long.
        /// </summary>
        public string Settled { get; set; }
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
    }

    public record Response
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int AccountingObjectId { get; set; }
        public int? ClinicId { get; set; }
        public int? OfficeId { get; set; }
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until set, unlike the create request's Parts.
        /// </summary>
        public List<Part> Parts { get; set; }
    }

    /// <summary>
    /// A part as the server gives it back, with whether it is paid.
    /// </summary>
    public record Part : AccountingUpdateInstallmentModel.Part
    {
        /// <summary>
        /// The one member this part adds to the inherited part shape.
        /// </summary>
        public bool IsPaid { get; set; }
    }
}
