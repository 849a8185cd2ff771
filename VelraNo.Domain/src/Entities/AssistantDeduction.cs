/*
 * Records a deduction for an assistant in a center for a given year and month, as a percent or an
 * amount, with a start date and an end date.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class AssistantDeduction : BaseCenterEntity
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int AssistantId { get; set; }
    public int DeductionId { get; set; }

    /// <summary>
    /// درصد اضافه بر علی الحساب
    /// </summary>
    public float DeductionPercent { get; set; }
    public long DeductionAmount { get; set; }
    public bool IsFixed { get; set; }

    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }

    public User Assistant { get; set; }
    public Deduction Deduction { get; set; }
}
