/*
 * Query for a patient's medical files by national code and center, with optional paging.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class GetPatientMedicalFileParams
{
    public string PatientNationalCode { get; set; }
    public string CenterId { get; set; }
    public int? PageNumber { get; set; }
    public int? PageSize { get; set; }
}
