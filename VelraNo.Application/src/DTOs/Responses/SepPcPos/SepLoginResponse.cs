namespace VelraNo.Application.DTOs.Responses.SepPcPos;

/// <summary>
/// Token answer of the Sep sign-in (password grant); Expires_In is in seconds.
/// </summary>
public class SepLoginResponse
{
    public string Access_Token { get; set; }
    public int Expires_In { get; set; }
}
