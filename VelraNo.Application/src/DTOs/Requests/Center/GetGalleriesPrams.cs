/*
 * Filter of gallery items by doctor, image type, patient, create date, reception or done service,
 * with optional ordering and paging. OrderType is written with its full namespace to pick the
 * Gallery type, since both Gallery and LaboratoryReport are imported.
 */
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.DTOs.Requests.LaboratoryReport;

namespace VelraNo.Application.DTOs.Requests.Center;

public class GetGalleriesPrams
{
    public int? DoctorId { get; set; }
    public int? ImageTypeId { get; set; }
    public int? PatientId { get; set; }
    public DateTime? CreateDate { get; set; }
    public int? ReceptionId { get; set; }
    public int? DoneServiceId { get; set; }
    public OrderBy? OrderBy { get; set; }
    public global::VelraNo.Application.DTOs.Requests.Gallery.OrderType? OrderType { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
