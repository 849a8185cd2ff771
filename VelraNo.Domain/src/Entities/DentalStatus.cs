/*
 * Records one center-scoped status of a patient's tooth, located by ToothType, ToothLocation and a
 * single-character tooth number, and optionally tied to a reception.
 */
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

public class DentalStatus : BaseCenterEntity
{
    public int? ReceptionId { get; set; }
    public int PatientId { get; set; }
    public bool FirstVisit { get; set; }
    public DentalStatusType Status { get; set; }
    public ToothType ToothType { get; set; }
    public ToothLocation Location { get; set; }
    /// <summary>
    /// This is stored in a char(1) column named ToothNumber, so it holds exactly one character or
    /// null.
    /// </summary>
    [Column("ToothNumber", TypeName = "char(1)")]
    public char? ToothNumber { get; set; }
    [MaxLength(700)]
    public string? Comment { get; set; }
    
    public Office Office { get; set; }
    public Clinic Clinic { get; set; }
    public Patient Patient { get; set; }
    public Reception Reception { get; set; }
}
