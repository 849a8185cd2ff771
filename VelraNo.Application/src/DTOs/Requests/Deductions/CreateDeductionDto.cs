/*
 * Carries a new deduction's required name and its type.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Deductions;
public class CreateDeductionDto
{
    /// <summary>
    /// Range 1..2 rejects the enum default 0, so the type must be sent.
    /// </summary>
    [Range(1, 2, ErrorMessage = "انتخاب نوع کسورات الزامی می باشد")]
    public DeductionType Type { get; set; }
    [Required(ErrorMessage = "وارد کردن نام الزامی می باشد"), MaxLength(100, ErrorMessage = "نام نمی تواند بیشتر از 100 کاراکتر باشد")]
    public string Name { get; set; }
}
