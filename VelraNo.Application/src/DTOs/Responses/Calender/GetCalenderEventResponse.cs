/*
 * Carries one calendar event for display: its title, timing, link, CSS class names and colours,
 * its group, and who submitted and who receives it.
 */
namespace VelraNo.Application.DTOs.Responses.Calender;

/// <summary>
/// The CalenderEvent's own columns, matched by name, its group's colours and its submitter's name.
/// </summary>
public class GetCalenderEventResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Title { get; set; }
    public int GroupId { get; set; }
    public bool AllDay { get; set; }
    public DateTime Start { get; set; }
    /// <summary>
    /// End is nullable, so an event may carry only a Start.
    /// </summary>
    public DateTime? End { get; set; }
    public string Url { get; set; }
    public string ClassNames { get; set; }
    public string BackgroundColor { get; set; }
    public string BorderColor { get; set; }
    public string TextColor { get; set; }
    public int SubmitterId { get; set; }
    public string SubmitterFullName { get; set; }
    public int ReceiverId { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Time is a separate time of day kept beside Start and End.
    /// </summary>
    public TimeSpan Time { get; set; }
}
