/*
 * Read model for a service result; TypeName is not stored but worked out from Type through
 * GetDisplayName each time it is read.
 */
using VelraNo.Application.Extensions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.ServiceResult;

public class GetServiceResultDto
{
    public int Id { get; set; }
    public string Code { get; set; }
    public string Value { get; set; }
    public ServiceResultType Type { get; set; }
    public string TypeName => Type.GetDisplayName();
    public bool IsDelete { get; set; }
}
