namespace VelraNo.Application.ExternalServices.ArmedForces.DTOs;

/// <summary>
/// The envelope of a throttled (429) reply: each entry of Errors is itself a JSON text, an
/// <see cref="ErrorDetail"/>.
/// </summary>
public class ArmedForcesBaseErrorResponseDto
{
    public List<string> Errors { get; set; }
}

/// <summary>
/// One error of a throttled reply; Data holds the captchas the caller must answer before retrying.
/// </summary>
public class ErrorDetail
{
    public List<CaptchaItem> Data { get; set; }
}

public class CaptchaItem
{
    public string? Captcha { get; set; }
}
