namespace VelraNo.License.DTOs;

/// <summary>
/// The licence key a centre asks the licence server to activate for it.
/// </summary>
public class ActivateLicenseKeyRequestDto
{
    [Required]
    public string LicenseKey { get; set; }
}
