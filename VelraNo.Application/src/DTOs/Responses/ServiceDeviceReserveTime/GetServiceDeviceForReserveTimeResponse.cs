/*
 * Pairs a service device id with its name in reservation responses.
 */
namespace VelraNo.Application.DTOs.Responses.ServiceDeviceReserveTime;

public class GetServiceDeviceForReserveTimeResponse
{
    public int Id { get; set; }
    public string Name { get; set; }
}
