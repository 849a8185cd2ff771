/*
 * Records one reserve time with an assistant on a date, with an optional time of day, length, SMS,
 * visit and confirmation flags, and the receptions made from it.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Domain.Entities;

public class AssistantReserveTime : BaseCenterEntity
{
    [MaxLength(50)] public string GuestFirstName { get; set; }
    [MaxLength(50)] public string GuestLastName { get; set; }
    [MaxLength(12)] public string GuestNationalCode { get; set; }
    [MaxLength(11)] public string GuestMobile { get; set; }
    /// <summary>
    /// Nullable, so a reserve time need not point to a registered patient; the Guest fields hold a
    /// person's name, national code and mobile as separate columns.
    /// </summary>
    public int? PatientId { get; set; }
    public int? AmountOfTime { get; set; }
    public DateTime Date { get; set; }
    /// <example>09:15</example>
    public TimeSpan? Time { get; set; }
    public bool? SendSms { get; set; }
    [MaxLength(50)] public string Comment { get; set; }
    public bool? Visited { get; set; }
    public int? WorkShiftId { get; set; }
    public Guid? GroupId { get; set; }
    public bool? IsConfirmed { get; set; }

    public int AssistantId { get; set; }
    public virtual User Assistant { get; set; }
    public virtual Patient Patient { get; set; }
    public virtual ICollection<Reception> Receptions { get; set; }

}
