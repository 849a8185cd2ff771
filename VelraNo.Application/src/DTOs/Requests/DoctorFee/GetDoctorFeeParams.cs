/*
 * Paged query for doctor fees, optionally narrowed by doctor and by date and time-of-day bounds;
 * every filter may be omitted.
 */
using VelraNo.Services.Responses.PagedList;
using System;

namespace VelraNo.Application.DTOs.Requests.DoctorFee;
public class GetDoctorFeeParams : PagedParamData
{
    public int? DoctorId { get; set; }
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public TimeSpan? FromTime { get; set; }
    public TimeSpan? UpToTime { get; set; }
}
