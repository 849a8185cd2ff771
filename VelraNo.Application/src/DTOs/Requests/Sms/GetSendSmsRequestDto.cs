/*
 * Paged query of sent SMS, optionally limited to a From to UpTo date range and to given mobiles.
 */
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class GetSendSmsRequestDto : PagedParamData
{
    public DateTime? From { get; set; }
    public DateTime? UpTo { get; set; }
    public string[] Mobiles { get; set; }
}
