/*
 * A calendar event from a submitter user to a receiver user, filed under a CalenderEventGroup
 * through GroupId, with a required start, optional end, required time of day and description, and
 * an AllDay flag.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class CalenderEvent : BaseEntity
{
    /// <summary>
    /// عنوان
    /// </summary>
    [Required]
    public string Title { get; set; }

    /// <summary>
    /// Needed because EF Core's convention would look for CalenderEventGroupId; the attribute binds
    /// GroupId to the CalenderEventGroup navigation.
    /// </summary>
    [ForeignKey("CalenderEventGroup")]
    public int GroupId { get; set; }

    public bool AllDay { get; set; }

    /// <summary>
    /// شروع
    /// </summary>
    [Required]
    public DateTime Start { get; set; }

    /// <summary>
    /// پایان
    /// </summary>
    public DateTime? End { get; set; }

    /// <summary>
    /// لینک
    /// </summary>
    public string Url { get; set; }

    /// <summary>
    /// کلاس
    /// </summary>
    public string ClassNames { get; set; }

    public int SubmitterId { get; set; }
    public int ReceiverId { get; set; }

    /// <summary>
    /// توضیحات
    /// </summary>
    [Required]
    public string Description { get; set; }

    /// <summary>
    /// زمان رویداد
    /// </summary>
    [Required]
    public TimeSpan Time { get; set; }

    public User Submitter { get; set; }
    public User Receiver { get; set; }
    public CalenderEventGroup CalenderEventGroup { get; set; }

}
