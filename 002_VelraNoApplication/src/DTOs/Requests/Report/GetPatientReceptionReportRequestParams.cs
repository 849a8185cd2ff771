namespace VelraNo.Application.DTOs.Requests.Report;

public class GetPatientReceptionReportRequestParams
{
    public int DoctorId { get; set; }
    public int PatientId { get; set; }
    public int InsuranceId { get; set; }
    public int? SupplementInsuranceId { get; set; }
    public bool IsDelete { get; set; }
    public int? RoomId { get; set; }
    public int DepartmentId { get; set; }
}
