/*
 * Contract for visit image templates: AddAsync returns the entity, the two reads list a doctor's
 * templates or fetch one by id in the same response shape, and update and remove return nothing.
 */
using VelraNo.Application.DTOs.Requests.VisitImageTemplate;
using VelraNo.Application.DTOs.Responses.Reception;
using VelraNo.Application.DTOs.Responses.VisitImageTemplate;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IVisitImageTemplateService
{
    Task<VisitImageTemplate> AddAsync(AddVisitImageTemplateDto addVisitImageTemplateDto);
    Task UpdateAsync(UpdateVisitImageTemplateDto updateVisitImageTemplateDto);
    Task<IEnumerable<VisitImageTemplateForResponse>> GetAsync(int doctorId);
    Task<VisitImageTemplateForResponse> GetByIdAsync(int id);
    Task RemoveAsync(int id);
}
