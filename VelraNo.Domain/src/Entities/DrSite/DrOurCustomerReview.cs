/*
 * Holds one customer review: a name of up to 100 characters and optional review text of up to 400.
 */
using VelraNo.Domain.Common;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities.DrSite;

public class DrOurCustomerReview : BaseEntity
{
    /// <summary>
    /// null! only silences the nullable warning; the name is still null until assigned, and no
    /// Required attribute rejects it.
    /// </summary>
    [DisplayName("نام مشتری")]
    [MaxLength(100, ErrorMessage = "{0} نمی تواند بیشتر از 100 کاراکتر باشد")]
    public string CustomerName { get; set; } = null!;

    [DisplayName("نظر")]
    [MaxLength(400, ErrorMessage = "{0} نمی تواند بیشتر از 400 کاراکتر باشد")]
    public string? Review { get; set; }
}
