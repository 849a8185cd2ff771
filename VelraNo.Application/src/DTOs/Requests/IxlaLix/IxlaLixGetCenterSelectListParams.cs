/*
 * Carries an optional national code and a required doctor national code.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCenterSelectListParams
{
    public string? NationalCode { get; set; }
    public string DoctorNationalCode { get; set; }
}
