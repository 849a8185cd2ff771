/*
 * Input for a service result: an optional code of up to 100 characters, a required value of up to
 * 100, and a Type of 1 or 2.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ServiceResult;

public class CreateServiceResultDto
{
    [MaxLength(100, ErrorMessage = "کد نمی تواند بیشتر از 100 کاراکتر باشد")]
    public string Code { get; set; }


    [Required(ErrorMessage = "وارد کردن مقدار الزامی می باشد")]
    [MaxLength(100, ErrorMessage = "مقدار نمی تواند بیشتر از 100 کاراکتر باشد")]
    public string Value { get; set; }


    [Range(1, 2)]
    public ServiceResultType Type { get; set; }
}
