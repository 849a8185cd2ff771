/*
 * Filters, with paging, for patients waiting for a report.
 */
namespace VelraNo.Application.DTOs.Requests.ParaClinicReport;

public class GetPatientsWaitingForReportParams
{
    public int[] DoctorIds { get; set; }
    public int? PatientId { get; set; }
    public int? ReceptionCustomId { get; set; }
    public int? DeviceId { get; set; }
    /// <summary>
    /// These four lists start empty through collection expressions, so they are null only if a
    /// caller sets null, while DoctorIds and ServiceDetailIds default to null.
    /// </summary>
    public List<int> CreatorIds { get; set; } = [];
    public List<int> InsuranceIds { get; set; } = [];
    public List<int> SupplementInsuranceIds { get; set; } = [];
    public List<int> DepartmentIds { get; set; } = [];
    public int[] ServiceDetailIds { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
