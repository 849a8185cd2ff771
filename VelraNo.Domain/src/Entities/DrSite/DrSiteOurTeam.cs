/*
 * A team member with a required name and specialization, each up to 200 characters, and an
 * optional photo stored as bytes.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteOurTeam : BaseEntity
{
    [DisplayName("نام")]
    [Required(ErrorMessage = "وارد کردن {0} الزامی می باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string FullName { get; set; }

    /// <summary>
    /// Required rejects null, empty and whitespace-only strings, so both text fields must have
    /// visible content.
    /// </summary>
    [DisplayName("تخصص")]
    [Required(ErrorMessage = "وارد کردن {0} الزامی می باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string Specialization { get; set; }

    [DisplayName("تصویر")]
    public byte[]? Image { get; set; }
}
