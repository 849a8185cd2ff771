using System.Security.Claims;

namespace VelraNo.Application.Contracts.Services
{
    /// <summary>
    /// Panel Authentication Service Interface
    /// Handles one-time-code authentication for external doctors, patients and reporter doctors
    /// </summary>
    public interface IPanelAuthService
    {
        /// <summary>
        /// ارسال کد تایید به شماره موبایل پزشک خارجی
        /// </summary>
        /// <param name="mobile">شماره موبایل</param>
        /// <returns>نتیجه عملیات</returns>
        Task<(bool success, string message)> SendExternalDoctorOtpAsync(string mobile);
        
        /// <summary>
        /// ارسال کد تایید به شماره موبایل بیمار
        /// </summary>
        /// <param name="mobile">شماره موبایل</param>
        /// <param name="nationalCode">کد ملی</param>
        /// <returns>نتیجه عملیات</returns>
        Task<(bool success, string message)> SendPatientOtpAsync(string mobile, string nationalCode);

        /// <summary>
        /// ورود پزشک خارجی با کد تایید
        /// </summary>
        /// <param name="mobile">شماره موبایل</param>
        /// <param name="otpCode">کد تایید</param>
        /// <returns>نتیجه ورود</returns>
        Task<(ClaimsPrincipal? claimsPrincipal, string message)> LoginExternalDoctorWithOtpAsync(string mobile, string otpCode);
        
        /// <summary>
        /// ورود بیمار با کد تایید
        /// </summary>
        /// <param name="mobile">شماره موبایل</param>
        /// <param name="nationalCode">کد ملی</param>
        /// <param name="otpCode">کد تایید</param>
        /// <returns>نتیجه ورود</returns>
        Task<(ClaimsPrincipal? claimsPrincipal, string message)> LoginPatientWithOtpAsync(string mobile, string nationalCode, string otpCode);

        /// <summary>
        /// ارسال کد تایید به شماره موبایل پزشک گزارش دهنده
        /// </summary>
        /// <param name="mobile">شماره موبایل</param>
        /// <returns>نتیجه عملیات</returns>
        Task<(bool success, string message)> SendReporterDoctorOtpAsync(string mobile);

        /// <summary>
        /// ورود پزشک گزارش دهنده با کد تایید
        /// </summary>
        /// <param name="mobile">شماره موبایل</param>
        /// <param name="otpCode">کد تایید</param>
        /// <returns>نتیجه ورود</returns>
        Task<(ClaimsPrincipal? claimsPrincipal, string message)> LoginReporterDoctorWithOtpAsync(string mobile, string otpCode);
    }
}
