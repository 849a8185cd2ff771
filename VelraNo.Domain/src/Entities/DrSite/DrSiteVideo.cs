/*
 * A video with a required title of up to 200 characters and optional video content.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;
public class DrSiteVideo : BaseEntity
{
    [DisplayName("عنوان")]
    [Required(ErrorMessage = "وارد کردن {0} الزامی می باشد")]
    [MaxLength(200, ErrorMessage = "{0} نمی تواند بیشتر از 200 کاراکتر باشد")]
    public string Title { get; set; }

    /// <summary>
    /// The whole video is held as bytes in this row, so loading the entity loads the full content.
    /// </summary>
    [DisplayName("ویدئو")]
    public byte[]? Video { get; set; }
}
