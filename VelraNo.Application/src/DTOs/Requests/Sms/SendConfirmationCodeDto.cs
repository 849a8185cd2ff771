/*
 * Requests a confirmation code for a username, which must not be left empty.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class SendConfirmationCodeDto
{
    [Required(ErrorMessage = "لطفا نام کاربری را وارد نمائید")]
    public string Username { get; set; }
}
