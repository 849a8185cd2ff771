/*
 * A question-and-answer pair in which only the question is mandatory.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrSiteCommonQuestion : BaseEntity
{
    /// <summary>
    /// Required rejects null, empty and whitespace-only text; {0} in each message is filled with
    /// the display name.
    /// </summary>
    [DisplayName("پرسش")]
    [MaxLength(300, ErrorMessage = "{0} نمی تواند بیشتر از 300 کاراکتر باشد")]
    [Required(ErrorMessage = "وارد کردن {0} الزامی می باشد")]
    public string Question { get; set; }

    [DisplayName("پاسخ")]
    [MaxLength(400, ErrorMessage = "{0} نمی تواند بیشتر از 400 کاراکتر باشد")]
    public string Answer { get; set; }
}
