/*
 * Filters and pages the list of patients waiting for lab work: an optional date range, doctor,
 * external doctor, reception and patient ids, patient name, status and ordering.
 */
using VelraNo.Application.DTOs.Requests.Gallery;

namespace VelraNo.Application.DTOs.Requests.DoneService;

public class GetPatientWaitingForLabParams
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public int? DoctorId { get; set; }
    public int? ReceptionCustomId { get; set; }
    public int? PatientId { get; set; }
    public ReceptionStatus? StatusId { get; set; }
    public LaboratoryReport.OrderType? OrderBy { get; set; }
    public int? ExternalDoctorId { get; set; }
    public int? PatientCustomId { get; set; }
    public string? PatientName { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
