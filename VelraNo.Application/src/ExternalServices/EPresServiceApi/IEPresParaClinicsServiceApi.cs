/*
 * Declares a paged search for Tamin paraclinics that returns an EPresPagedListResponse of
 * TaminParaClinicsResponse.
 */
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Application.ExternalServices.EPresServiceApi.DTOs;

namespace VelraNo.Application.ExternalServices.EPresServiceApi;

public interface IEPresParaClinicsServiceApi
{
    Task<EPresPagedListResponse<TaminParaClinicsResponse>> GetTaminParaClinics(SearchTaminParaClinicsParams request);
}
