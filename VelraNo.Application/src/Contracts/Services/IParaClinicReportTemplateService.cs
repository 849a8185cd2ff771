/*
 * Declares paraclinic report template management: create, update, delete, listing and lookup by
 * id. It also offers a select list that can be narrowed by search text and report type.
 */
using VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;
using VelraNo.Application.DTOs.Responses.ParaClinicReportTemplate;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IParaClinicReportTemplateService
{
    Task<ParaClinicReportTemplate> AddAsync(AddParaClinicReportTemplateDto request);
    Task UpdateAsync(UpdateParaClinicReportTemplateDto request);
    Task<IEnumerable<GetParaClinicReportTemplateResponse>> GetAsync(GetParaClinicReportTemplateParams centerDto);
    Task DeleteAsync(int id);
    /// <summary>
    /// Either filter may be null.
    /// </summary>
    Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string? searchQuery, int? reportType);
    /// <summary>
    /// Returns only the template's text, by id.
    /// </summary>
    Task<string> GetTextAsync(int id);
    Task<GetParaClinicReportTemplateByIdResponse> GetByIdAsync(int id);
}
