namespace VelraNo.Application.DTOs.Responses.SepPcPos;

/// <summary>
/// Common body of the Sep cloud answers; ErrorCode 0 means the request was accepted.
/// </summary>
public class SepBaseResponse
{
    public int ErrorCode { get; set; }
}
