/*
 * Holds optional filters for looking up service devices; a DeviceType, when given, must have a
 * value of 1 or 2.
 */
using VelraNo.Shared.AppEnums;
using System.ComponentModel.DataAnnotations;

namespace VelraNo.Application.DTOs.Requests.ServiceDevice;

public class GetServiceDeviceParams
{
    public int? Id { get; set; }
    public int? DepartmentId { get; set; }
    public string Name { get; set; }
    [Range(1, 2)]
    public ServiceDeviceType? DeviceType { get; set; }
}
