/*
 * Pattern-based SMS request. Newtonsoft serializes only Mobile, PatternCode and PatternValues; the
 * clinic, office, pattern type, center flag and send date stay out of the JSON.
 */
using Newtonsoft.Json;
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.Sms;

public class SendSmsWithPatternDto
{
    /// <summary>
    /// Mobile must be 10 or 11 characters long.
    /// </summary>
    [Required]
    [StringLength(11, MinimumLength = 10)]
    public string Mobile { get; set; }
    /// <summary>
    /// Worked out from PatternType on each read, so setting PatternType chooses the code that is
    /// sent.
    /// </summary>
    [Required]
    public string PatternCode => PatternType.GetDisplayName();
    [JsonIgnore]
    public int? ClinicId { get; set; }
    [JsonIgnore]
    public int? OfficeId { get; set; }
    [JsonIgnore]
    public SmsPatternType PatternType { get; set; }
    [Required]
    public string[] PatternValues { get; set; }
    [JsonIgnore]
    public bool IsCenterSms { get; set; }
    [JsonIgnore]
    public DateTime? SendDate { get; set; }
}
