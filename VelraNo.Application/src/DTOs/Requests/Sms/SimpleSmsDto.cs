/*
 * Plain-text SMS to several mobiles, optionally scheduled through SendDate; Newtonsoft leaves
 * IsCenterSms and LineNumber out, and LineNumber defaults to a fixed line.
 */
using Newtonsoft.Json;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class SimpleSmsDto : BaseCenterDto
{
    public string[] Mobiles { get; set; }
    public string Text { get; set; }
    public DateTime? SendDate { get; set; }
    [JsonIgnore] public bool IsCenterSms { get; set; }
    [JsonIgnore] public string LineNumber { get; set; } = "500099999";
}
