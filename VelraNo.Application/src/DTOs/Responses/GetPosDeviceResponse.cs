/*
 * Carries one card-terminal device record: where to reach it on the network (Ip, Port), its
 * terminal id, its device type and the bank it belongs to.
 */
namespace VelraNo.Application.DTOs.Responses;

/// <summary>
/// The PosDevice's own columns, matched by name.
/// </summary>
public class GetPosDeviceResponse
{
    public int Id { get; set; }
    public DateTime CreateDate { get; set; }
    public bool IsDelete { get; set; }
    public int? ClinicId { get; set; }
    public int? OfficeId { get; set; }
    public string Ip { get; set; }
    public int Port { get; set; }
    public string TerminalId { get; set; }
    public PosDeviceType DeviceType { get; set; }
    public int BankId { get; set; }
}
