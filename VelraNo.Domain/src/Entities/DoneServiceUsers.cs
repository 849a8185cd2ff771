/*
 * One staff member's share of a done service: the user and center share amounts, the percent, what
 * has been paid to the user and whether they are settled.
 */
using VelraNo.Domain.Common;
using System.ComponentModel.DataAnnotations.Schema;
namespace VelraNo.Domain.Entities;

public class DoneServiceUsers : BaseEntity
{
    /// <summary>
    /// Both ids are nullable, so a row names a doctor, an assistant or both; CalculateDoctorCost
    /// counts only rows with DoctorId set.
    /// </summary>
    [ForeignKey(nameof(Doctor))]
    public int? DoctorId { get; set; }
    [ForeignKey(nameof(Assistant))]
    public int? AssistantId { get; set; }
    [ForeignKey(nameof(DoneService))]
    public int DoneServiceId { get; set; }
    public string? ReceptionType { get; set; }
    public long? UserShareAmount { get; set; }
    public long? CenterShareAmount { get; set; }
    public long PaidToUserAmount { get; set; }
    public bool IsSettledWithUser { get; set; }
    public bool IsRetreatment { get; set; }
    public decimal? UserPercent { get; set; }
    public bool HasShareParticipation { get; set; }
    public string? DoctorAmountDescription { get; set; }

    #region Relations
    public Doctor? Doctor { get; set; }
    public User? Assistant { get; set; }
    public DoneService DoneService { get; set; } = default!;
    #endregion
}
