/*
 * Paged filter for received messages by date range, line number and text.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Responses.Sms;

public class GetReceiveMessgesParams:PagedParamData
{
    /// <summary>
    /// Both bounds default to the current local time when the object is constructed.
    /// </summary>
    public DateTime From { get; set; } = DateTime.Now;
    public DateTime UpTo { get; set; } = DateTime.Now;
    public string? LineNumber { get; set; }
    public string? Text { get; set; }
}
