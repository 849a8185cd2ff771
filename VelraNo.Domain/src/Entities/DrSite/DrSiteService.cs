/*
 * A service entry with a required name of up to 200 characters and an optional description of up
 * to 500.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteService : BaseEntity
{
    [DisplayName("عنوان")]
    [Required(ErrorMessage = "وارد کردن {0} الزامی می باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string Name { get; set; }

    /// <summary>
    /// Description has no Required attribute, so null or empty text passes validation.
    /// </summary>
    [DisplayName("توضیحات")]
    [MaxLength(500, ErrorMessage = "{0} نمی تواند بیشتر از 500 کاراکتر باشد")]
    public string? Description { get; set; }
}
