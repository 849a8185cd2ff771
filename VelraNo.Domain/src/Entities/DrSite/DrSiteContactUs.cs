/*
 * Contact details in which every field is optional. Each field has its own validation:
 * exact-length phone numbers, an email format, URL prefixes and length caps. Validation attributes
 * skip null values, so unset fields always pass.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteContactUs : BaseEntity
{
    /// <summary>
    /// StringLength with MinimumLength 11 requires exactly 11 characters when a value is given. An
    /// empty string has length 0, so it fails; null passes.
    /// </summary>
    [DisplayName("تلفن 1")]
    [StringLength(11, MinimumLength = 11, ErrorMessage = "تلفن وارد شده معتبر نمی باشد")]
    public string? Phone1 { get; set; }

    [DisplayName("تلفن 2")]
    [StringLength(11, MinimumLength = 11, ErrorMessage = "تلفن وارد شده معتبر نمی باشد")]
    public string? Phone2 { get; set; }

    [DisplayName("موبایل")]
    [StringLength(11, MinimumLength = 11, ErrorMessage = "تلفن همراه وارد شده معتبر نمی باشد")]
    public string? Mobile { get; set; }

    [DisplayName("آدرس")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string? Address { get; set; }

    /// <summary>
    /// EmailAddress checks the format only when a value is present; no length cap is set.
    /// </summary>
    [DisplayName("ایمیل")]
    [EmailAddress(ErrorMessage = "ایمیل وارد شده معتبر نمی باشد")]
    public string? Email { get; set; }

    [DisplayName("اینستاگرام")]
    [Url(ErrorMessage = "آدرس اینترنتی وارد شده معتبر نمی باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string? Instagram { get; set; }

    [DisplayName("واتس اپ")]
    [Url(ErrorMessage = "آدرس اینترنتی وارد شده معتبر نمی باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string? WhatsApp { get; set; }

    [DisplayName("وبسایت")]
    [Url(ErrorMessage = "آدرس اینترنتی وارد شده معتبر نمی باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string? Website { get; set; }

    /// <summary>
    /// Only a 1200-character cap applies here, with no format check.
    /// </summary>
    [DisplayName("نقشه")]
    [MaxLength(1200, ErrorMessage = "{0} نمی تواند بیشتر از 1200 کاراکتر باشد")]
    public string? GoogleMap { get; set; }
}
