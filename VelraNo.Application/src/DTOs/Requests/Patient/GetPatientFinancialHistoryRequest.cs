/*
 * One patient's financial history, asked for one page at a time.
 */
namespace VelraNo.Application.DTOs.Requests.Patient;

public class GetPatientFinancialHistoryRequest
{
    public int PatientId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
