/*
 * Carries only a required name of at most 100 characters for a new surplusage entry.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Deductions;
public class CreateSurplusageDto
{

    [Required(ErrorMessage = "وارد کردن نام الزامی می باشد"), MaxLength(100, ErrorMessage = "نام نمی تواند بیشتر از 100 کاراکتر باشد")]
    public string Name { get; set; }
}
