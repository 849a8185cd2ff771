/*
 * Input for registering a POS device: its bank, its network address as Ip and Port, its terminal
 * id and its device type.
 */
namespace VelraNo.Application.DTOs.Requests.PosDevice;

public class AddPosDeviceDto
{
    public int BankId { get; set; }
    public string Ip { get; set; }
    public int Port { get; set; }
    public string TerminalId { get; set; }
    public PosDeviceType DeviceType { get; set; }
}
