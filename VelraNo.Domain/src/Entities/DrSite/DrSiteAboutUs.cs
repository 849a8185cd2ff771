/*
 * Stores one about-us text of up to 800 characters; no Required attribute, so null is accepted.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteAboutUs : BaseEntity
{
    [DisplayName("توصیحات")]
    [MaxLength(800, ErrorMessage = "{0} نمی تواند بیشتر از 800 کاراکتر باشد")]
    public string Text { get; set; }
}
