/*
 * Request to create a health-history group with a required name of at most 100 characters, an
 * optional parent and a required category.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.GeneralHealthInfoGroup;

public record CreateGeneralHealthInfoGroupDto
{
    [MaxLength(100, ErrorMessage = "عنوان نمی تواند بیشتر از 100 کاراکتر باشد")]
    [Required(ErrorMessage = "وارد کردن عنوان گروه الزامی می باشد")]
    public string Name { get; set; } = string.Empty;


    public int? ParentId { get; set; }

    /// <summary>
    /// CategoryId is nullable, so a missing value stays null and fails Required instead of arriving
    /// as 0.
    /// </summary>
    [Required(ErrorMessage = "انتخاب نوع شرح حال الزامی می باشد")]
    public int? CategoryId { get; set; }
}
