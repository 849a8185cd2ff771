/*
 * Declares paraclinic report type management: create, update, delete and a toggle by id, plus
 * reading one type, all types or a select-list form.
 */
using VelraNo.Application.DTOs.Requests.ParaClinicReportType;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IParaClinicReportTypeService
{
    Task<ParaClinicReportType> CreateAsync(CreateParaClinicReportTypeDto request);
    Task UpdateAsync(UpdateParaClinicReportTypeDto request);
    Task<GetParaClinicReportTypeDto> GetByIdAsync(int id);
    Task<IEnumerable<GetParaClinicReportTypeDto>> GetAsync();
    Task<IEnumerable<GetParaClinicReportTypeSelectListDto>> GetSelectListAsync();
    Task DeleteAsync(int id);
    Task ToggleAsync(int id);
}
