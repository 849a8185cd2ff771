namespace VelraNo.Application.DTOs.Requests.IxlaLix;

public class IxlaLixGetCenterFreeTimesParams
{
    public string? NationalCode { get; set; }
    public string? SecretKey { get; set; }
}
