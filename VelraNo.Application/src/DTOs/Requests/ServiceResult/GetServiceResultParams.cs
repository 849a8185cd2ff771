/*
 * Paged query for service results that extends PagedParamData with optional code, value and type
 * filters.
 */
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Application.DTOs.Requests.ServiceResult;

public class GetServiceResultParams : PagedParamData
{
    public string Code { get; set; }
    public string Value { get; set; }
    public ServiceResultType? Type { get; set; }
}
