/*
 * Declares one operation that generates coupons for a patient id from reception scores.
 */
using VelraNo.Application.DTOs.Requests.CouponSettings;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICouponService
    {
        Task GenerateCouponFromReceptionScoresAsync(int patientId);
    }
}
