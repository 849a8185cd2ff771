/*
 * Base URLs and username/password pairs for the EvraFen Auth, Esb and Sms endpoints.
 */
namespace VelraNo.Shared.Common;

public class EvraFen
{
    public string AuthBaseUrl { get; set; }
    public string EsbBaseUrl { get; set; }
    public string EsbUsername { get; set; }
    public string EsbPassword { get; set; }
    public string SmsUsername { get; set; }
    public string SmsPassword { get; set; }
}
