namespace VelraNo.Application.DTOs.Requests.PosDevice;

public class AddPosDeviceDto
{
    public int BankId { get; set; }
    public string Ip { get; set; }
}
