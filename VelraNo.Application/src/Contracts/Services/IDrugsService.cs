/*
 * One search call that turns SearchDrugsParamters into a single page of GetDrugsResponse items.
 */
using VelraNo.Application.DTOs.Responses.Drugs;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IDrugsService
{
    Task<PagedList<GetDrugsResponse>> GetDrugsAsync(SearchDrugsParamters parameters);
}
