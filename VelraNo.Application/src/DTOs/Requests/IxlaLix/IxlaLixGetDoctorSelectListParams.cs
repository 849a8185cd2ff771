/*
 * Same shape as IxlaLixGetCenterSelectListParams: an optional national code and a doctor national
 * code.
 */
namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetDoctorSelectListParams
{
    public string? NationalCode { get; set; }
    public string DoctorNationalCode { get; set; }
}
