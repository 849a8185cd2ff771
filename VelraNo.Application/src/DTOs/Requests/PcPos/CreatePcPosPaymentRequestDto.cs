/*
 * A card terminal payment: device id, amount as a long, and a wait flag.
 */
namespace VelraNo.Application.DTOs.Requests.PcPos;

public class CreatePcPosPaymentRequestDto
{
    public int PosDeviceId { get; set; }
    public long Amount { get; set; }
    public bool WaitForResponse { get; set; }
}
