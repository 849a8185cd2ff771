/*
 * Declares adding, updating, listing and deleting related image groups. AddAsync returns the
 * created entity, while the other writes return no value.
 */
using VelraNo.Application.DTOs.Requests.RelatedImageGroup;
using VelraNo.Application.DTOs.Responses.RelatedImageGroup;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IRelatedImageGroupService
{
    Task<RelatedImageGroup> AddAsync(AddRelatedImageGroupDto addRelatedImageGroupDto);
    Task UpdateAsync(UpdateRelatedImageGroupDto updateRelatedImageGroupDto);
    /// <summary>
    /// The parameter type is named by its full path under the Responses namespace.
    /// </summary>
    Task<IEnumerable<GetRelatedImageGroupsResponse>> GetAsync(DTOs.Responses.RelatedImageGroup.GetRelatedImageGroupsParams reqImageGroupsParams);
    Task DeleteAsync(int id);
}
