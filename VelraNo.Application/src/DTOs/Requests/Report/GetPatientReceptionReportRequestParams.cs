/*
 * Filters for a patient reception report: the date-time filter plus doctor, patient, insurance,
 * supplementary insurance, deleted state, room and department. Every member here is nullable, so
 * any filter can be left unset.
 */
using VelraNo.Shared.AppEnums;
namespace VelraNo.Application.DTOs.Requests.Report;

public class GetPatientReceptionReportRequestParams : VelraNo.Application.Contracts.IDateTimeFilter
{
    public DateTimeFilterType? DateTimeFilterType { get; set; }
    public TimeSpan? UpToTime { get; set; }
    public TimeSpan? FromTime { get; set; }
    public DateTime? UpTo { get; set; }
    public DateTime? From { get; set; }
    public int? DoctorId { get; set; }
    public int? PatientId { get; set; }
    public int? InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public bool? IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int? DepartmentId { get; set; }
}
