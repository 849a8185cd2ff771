/*
 * Holds a Surplusage given to one assistant for a year and month and a start-to-end date span,
 * carrying both a float percent and a long amount.
 */
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class AssistantSurplusage : BaseCenterEntity
{
    public int Year { get; set; }
    public int Month { get; set; }
    public int AssistantId { get; set; }
    public int SurplusageId { get; set; }
    public float SurplusagePercent { get; set; }
    public long SurplusageAmount { get; set; }
    public bool IsFixed { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public User Assistant { get; set; }
    public Surplusage Surplusage { get; set; }
}
