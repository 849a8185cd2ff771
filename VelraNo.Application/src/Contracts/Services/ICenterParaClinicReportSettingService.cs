/*
 * Contract for para-clinic report settings of a center: add returns the
 * CeneterParaClinicReportSetting entity, update and delete by DTO or id, and a list read per
 * center.
 */
using Microsoft.AspNetCore.Http;
using VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting;
using VelraNo.Application.DTOs.Responses.CenterParaClinicReportSetting;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterParaClinicReportSettingService
    {
        Task<CeneterParaClinicReportSetting> AddAsync(
            AddCenterParaClinicReportSettingDto addCenterParaClinicReportSetting);

        Task UpdateAsync(UpdateCenterParaClinicReportSettingDto updateCenterParaClinicReport);
        /// <summary>
        /// The center whose settings are listed comes from the BaseCenterDto argument.
        /// </summary>
        Task<IEnumerable<GetCenterParaClinicReportSettingResponse>> GetAsync(BaseCenterDto baseCenterDto);
        Task DeleteAsync(int id);
    }
}
