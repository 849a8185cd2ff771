using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A drug prescribed at a reception.
/// </summary>
public class PrescribedDrug : BaseEntity
{
    public int ReceptionId { get; set; }
    public int? DoneServiceId { get; set; }
    public int? InsuranceId { get; set; }
    public string GenericCode { get; set; }
    public string SrvCode { get; set; }
    public Reception Reception { get; set; }
    public DoneService DoneService { get; set; }
    public Insurance Insurance { get; set; }
}
