/*
 * External doctor contract: CreateAsync returns the ExternalDoctor entity, lists come paged from
 * GetExternalDoctorListParams, and single reads are by id. The select list takes a name string,
 * and delete and toggle take only an id.
 */
using VelraNo.Application.Helpers;
using VelraNo.Application.DTOs.Requests.ExternalDoctor;
using VelraNo.Application.DTOs.Responses.ExternalDoctor;
using VelraNo.Domain.Entities;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services;

public interface IExternalDoctorService
{
    Task<ExternalDoctor> CreateAsync(CreateExternalDoctorDto request);
    Task UpdateAsync(UpdateExternalDoctorDto request);
    Task<GetExternalDoctorByIdResponse> GetByIdAsync(int id);
    Task<PagedList<GetExternalDoctorListResponse>> GetAsync(GetExternalDoctorListParams request);
    Task DeleteAsync(int id);
    Task ToggleAsync(int id);
    Task<IEnumerable<SelectListItemDto>> GetSelectListAsync(string name);

}
