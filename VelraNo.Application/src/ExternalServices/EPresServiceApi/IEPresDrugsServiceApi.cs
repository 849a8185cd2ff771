/*
 * Declares paged lookups of armed forces services and of drugs, each wrapped in
 * EPresPagedListResponse.
 */
using VelraNo.Application.ExternalServices.ArmedForces.DTOs;
using VelraNo.Application.ExternalServices.EPresServiceApi.DTOs;
using VelraNo.Application.DTOs.Responses.Drugs;
using static VelraNo.Application.ExternalServices.ArmedForces.DTOs.ArmedForcedGetServicesModel;

namespace VelraNo.Application.ExternalServices.EPresServiceApi;

public interface IEPresDrugsServiceApi
{
    /// <summary>
    /// Request and Response are the nested types brought into scope by the using static import.
    /// </summary>
    Task<EPresPagedListResponse<Response>> GetArmedForcesServices(Request request);
    Task<EPresPagedListResponse<GetDrugsResponse>> GetDrugsAsync(SearchDrugsParamters request);
}
