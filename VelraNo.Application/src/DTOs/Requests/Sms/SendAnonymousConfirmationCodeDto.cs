/*
 * Two-step anonymous mobile confirmation: the first request names the mobile, and the second
 * repeats it with the received code. Every field is required, and Required rejects null and, by
 * default, empty strings.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class SendAnonymousConfirmationCodeDto
{
    [Required(ErrorMessage = "لطفا موبایل را وارد نمائید")]
    public string Mobile { get; set; }
}

public class VerifyAnonymousConfirmationCodeDto
{
    [Required(ErrorMessage = "لطفا موبایل را وارد نمائید")]
    public string Mobile { get; set; }
    [Required(ErrorMessage = "لطفا کد تایید را وارد نمائید")]
    public string ConfirmationCode { get; set; }
}
