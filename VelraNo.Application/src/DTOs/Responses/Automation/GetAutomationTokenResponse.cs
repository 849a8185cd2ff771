namespace VelraNo.Application.DTOs.Responses.Automation;

/// <summary>
/// Body of the office-automation server's login answer.
/// </summary>
public class GetAutomationTokenResponse
{
    public string Token { get; set; }
}
