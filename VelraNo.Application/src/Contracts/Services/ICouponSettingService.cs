/*
 * Defines coupon-setting operations: create returns the CouponSetting entity, reads return
 * response DTOs, and listing comes back as a PagedList.
 */
using VelraNo.Application.DTOs.Requests.CouponSettings;
using VelraNo.Domain.Entities.CustomerClub;
using VelraNo.Services.Responses.PagedList;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICouponSettingService
    {
        Task<CouponSetting> CreateAsync(CreateCouponSettingRequest request);
        Task UpdateAsync(UpdateCouponSettingRequest request);
        Task<GetCouponSettingByIdResponse> GetByIdAsync(int id);
        Task<PagedList<GetCouponSettingResponse>> GetAsync(GetCouponSettingRequest request);
        Task DeleteAsync(int id);
        /// <summary>
        /// Takes only the id, so the caller supplies no target state.
        /// </summary>
        Task ToggleAsync(int id);
    }
}
