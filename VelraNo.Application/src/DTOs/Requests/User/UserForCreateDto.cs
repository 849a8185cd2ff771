/*
 * Fields for creating a user: identity, contact and personal details, an optional user type and
 * password, and raw fingerprint data and image bytes.
 */
namespace VelraNo.Application.DTOs.Requests.User;

public class UserForCreateDto
{
    public string? NationalCode { get; set; }
    public string Mobile { get; set; }
    public string? Email { get; set; }
    public string FirstName { get; set; }
    public string? LastName { get; set; }
    public string UserName { get; set; }
    public string PhoneNumber { get; set; }
    public string WebSite { get; set; }
    public DateTime? BirthDate { get; set; }
    public AppUserType? UserType { get; set; }
    public string? Password { get; set; }
    public string? FatherName { get; set; }
    public Gender? Gender { get; set; }
    public string? Picture { get; set; }
    /// <summary>
    /// The fingerprint data and image arrive as raw byte arrays and stay null when the request
    /// leaves them out.
    /// </summary>
    public byte[] FingerPrintDataBytes { get; set; }
    public byte[] FingerPrintImageBytes { get; set; }
}
