/*
 * Holds a device name text and a nullable department id, which can be left unset.
 */
namespace VelraNo.Application.DTOs.Requests.ReserveTime;

public class GetDevicesForReserveTimeParams
{
    public string DeviceName { get; set; }
    public int? DepartmentId { get; set; }
}
