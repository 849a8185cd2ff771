/*
 * Search text plus an optional secret key and national code for a patient pick list.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetPatientSelectListParams
{
    public string? SecretKey { get; set; }
    public string? NationalCode { get; set; }
    public string SearchKey { get; set; }
}
