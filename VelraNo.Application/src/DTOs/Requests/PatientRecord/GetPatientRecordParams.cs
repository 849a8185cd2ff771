/*
 * One patient's records for one doctor, asked for one page at a time.
 */
namespace VelraNo.Application.DTOs.Requests.PatientRecord;

public class GetPatientRecordParams
{
    public int PatientId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int DoctorId { get; set; }
}
