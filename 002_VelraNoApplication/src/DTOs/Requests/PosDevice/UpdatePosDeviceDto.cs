namespace VelraNo.Application.DTOs.Requests.PosDevice;

public class UpdatePosDeviceDto
{
    public int Id { get; set; }
    public int BankId { get; set; }
    public string Ip { get; set; }
}
