/*
 * A titled group of calendar events holding background, border and text color strings of up to 100
 * characters each, shared by every event whose GroupId points to it.
 */
using System.ComponentModel.DataAnnotations;
using VelraNo.Domain.Common;

namespace VelraNo.Domain.Entities;

public class CalenderEventGroup : BaseEntity
{
    /// <summary>
    /// عنوان
    /// </summary>
    [MaxLength(200)]
    public string Title { get; set; }

    [MaxLength(100)]
    public string BackgroundColor { get; set; }

    [MaxLength(100)]
    public string BorderColor { get; set; }

    [MaxLength(100)]
    public string TextColor { get; set; }


    public ICollection<CalenderEvent> CalenderEvents { get; set; }


}
