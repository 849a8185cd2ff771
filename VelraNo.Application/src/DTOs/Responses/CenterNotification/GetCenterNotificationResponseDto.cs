/*
 * Carries one notification of a clinic or office: its title, its text, a public flag and the
 * BeginningDate to EndingDate window.
 */
namespace VelraNo.Application.DTOs.Responses.CenterNotification;

/// <summary>
/// The CenterNotification's own columns, matched by name.
/// </summary>
public class GetCenterNotificationResponseDto
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public string Title { get; set; }
    public string Text { get; set; }
    public DateTime BeginningDate { get; set; }
    public DateTime EndingDate { get; set; }
    /// <summary>
    /// IsPublic is a plain flag set beside the nullable OfficeId and ClinicId.
    /// </summary>
    public bool IsPublic { get; set; }
    public int? OfficeId { get; set; }
    public int? ClinicId { get; set; }
}
