/*
 * Records received text of up to 600 characters against a MessageId, on top of BaseCenterDto's
 * fields.
 */
using Newtonsoft.Json;
using VelraNo.Services.Dto.Requests;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class AddReceiveMessageLogDto : BaseCenterDto
{
    [MaxLength(600)]
    [Required]
    public string Text { get; set; }
    public int MessageId { get; set; }

    /// <summary>
    /// This is Newtonsoft's JsonIgnore, so Newtonsoft serialization skips CreatorId.
    /// </summary>
    [JsonIgnore]
    public int CreatorId { get; set; }
}
