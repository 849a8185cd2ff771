/*
 * Registers an app with the SMS API, naming the owner, clinic or office, server and organization;
 * AppType must be 1 or 2 and Description at most 500 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.SmsApi;

public class RegisterAppOnSmsApiDto
{
    [Range(1, 2)]
    public int AppType { get; set; }
    public int? OwnerId { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    [MaxLength(500)]
    public string Description { get; set; }
    public int ServerId { get; set; }
    public int? OrganizationId { get; set; }
    public string[] OwnerMobiles { get; set; }
}
