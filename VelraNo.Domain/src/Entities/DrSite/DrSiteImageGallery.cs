/*
 * One gallery image stored as bytes, with its image type and an optional description of up to 300
 * characters.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteImageGallery : BaseEntity
{
    [DisplayName("تصویر")]
    public byte[]? Image { get; set; }

    /// <summary>
    /// A non-nullable enum, so it holds the enum's zero value when not set.
    /// </summary>
    [DisplayName("نوع تصویر")]
    public DrSiteGalleryImageType ImageType { get; set; }

    [DisplayName("توضیحات")]
    [MaxLength(300, ErrorMessage = "{0} نمی تواند بیشتر از 300 کاراکتر باشد")]
    public string? Description { get; set; }
}
