using VelraNo.Domain.Common;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Domain.Entities;

/// <summary>
/// A card reader on the center's network, reached at Ip and Port and settling into its bank.
/// </summary>
public class PosDevice : BaseCenterEntity
{
    [MaxLength(50)]
    public string Ip { get; set; }
    public int Port { get; set; }
    [MaxLength(50)]
    public string TerminalId { get; set; }
    public PosDeviceType DeviceType { get; set; }
    public int BankId { get; set; }
    public Bank Bank { get; set; }
}
