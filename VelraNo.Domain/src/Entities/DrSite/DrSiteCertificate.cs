/*
 * A certificate with a required title of up to 200 characters, an optional description of up to
 * 500, and optional image bytes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteCertificate : BaseEntity
{
    [DisplayName("عنوان")]
    [Required(ErrorMessage = "وارد کردن {0} الزامی می باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string Title { get; set; }

    [DisplayName("تخصص")]
    [MaxLength(500, ErrorMessage = "{0} نمی تواند بیشتر از 500 کاراکتر باشد")]
    public string? Description { get; set; }

    /// <summary>
    /// Raw image bytes kept in the row itself; null means no image.
    /// </summary>
    [DisplayName("تصویر")]
    public byte[]? Image { get; set; }
}
