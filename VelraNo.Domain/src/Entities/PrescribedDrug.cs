using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A drug prescribed at a reception.
/// </summary>
public class PrescribedDrug : BaseEntity
{
    public int? ReceptionId { get; set; }
    public int? DoneServiceId { get; set; }
    /// <summary>
    /// The insurer whose rules the consumption fields follow (Tamin codes are numbers, Salamat
    /// codes depend on the drug's Format).
    /// </summary>
    public int? InsuranceId { get; set; }
    [MaxLength(100)]
    public string NationalNumber { get; set; }
    [MaxLength(500)]
    public string DrugTitle { get; set; }
    [MaxLength(50)]
    public string Format { get; set; }
    public int Count { get; set; }
    [MaxLength(50)]
    public string Consumption { get; set; }
    [MaxLength(50)]
    public string ConsumptionInstruction { get; set; }
    [MaxLength(100)]
    public string Usage { get; set; }
    [MaxLength(100)]
    public string CheckCode { get; set; }
    [MaxLength(500)]
    public string Comment { get; set; }
    public string GenericCode { get; set; }
    public string SrvCode { get; set; }
    public Reception Reception { get; set; }
    public DoneService DoneService { get; set; }
    public Insurance Insurance { get; set; }
}
