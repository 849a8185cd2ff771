using System.ComponentModel.DataAnnotations;
using VelraNo.Application.DTOs.Requests.OnlineReserveTime;
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.DoctorQueue;
using VelraNo.Application.DTOs.Responses.ReserveTimes;
using VelraNo.Services.Responses.PagedList;
namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// رابط سرویس نوبت دهی آنلاین
/// </summary>
public interface IOnlineReserveTimeService
{
    /// <summary>
    /// دریافت پزشکان
    /// </summary>
    /// <param name="searchPrams">فیلتر نام پزشک و تخصص</param>
    /// <returns>شناسه، نام پزشک، تخصص و مراکز کاری</returns>
    Task<IEnumerable<OnlineReserveTimeDoctorListResponse>> GetDoctorsAsync(string searchPrams);

    /// <summary>
    /// دریافت پزشکان
    /// </summary>
    /// <param name="parameters">فیلتر نام پزشک و تخصص</param>
    /// <returns>شناسه، نام پزشک، تخصص و مراکز کاری</returns>
    Task<PagedList<OnlineReserveTimeDoctorListWithPaginationResponse>> GetDoctorsWithPaginationAsync(GetDoctorsWithPaginationParameters parameters);

    /// <summary>
    /// دریافت مراکز پزشک
    /// </summary>
    /// <param name="doctorId">شماره پزشک</param>
    /// <returns>شماره مرکز، نام مرکز، نوع و عکس مرکز</returns>
    Task<IEnumerable<OnlineReserveTimeGetDoctorCenters>> GetDoctorCenters(int doctorId);

    /// <summary>
    /// دریافت نوع مراکز پزشک
    /// </summary>
    /// <returns>عنوان و مقدار</returns>
    IEnumerable<SelectListResponseDto> GetCenterTypes();

    /// <summary>
    /// ارسال sms تایید
    /// </summary>
    /// <param name="dto">شماره موبایل</param>
    Task SendConfirmationSmsAsync(OnlineReserveTimeSendConfirmationSmsDto dto);

    /// <summary>
    /// ثبت نوبت کلینیک آنلاین
    /// </summary>
    /// <param name="onlineReserveTimeDto">اطلاعات نوبت کلینیک آنلاین</param>
    Task AddReserveTimeAsync(OnlineReserveTimeDto onlineReserveTimeDto);

    /// <summary>
    /// رزرو نوبت آزاد برای بیمار
    /// </summary>
    Task AddPatientReserveTimeAsync(DTOs.Requests.ReserveTime.OnlineReserveTimeForPatientDto reserveTimeDto);

    /// <summary>
    /// دریافت نوبت آزاد پزشک
    /// </summary>
    /// <param name="getDoctorTimesDto">اطلاعات دریافت نوبت های خالی دکتر</param>
    Task<List<CreateDoctorQueueResponse>> GetDoctorTimesAsync(OnlineReserveTimeGetDoctorTimesDto getDoctorTimesDto);

    /// <summary>
    /// اعتبار سنجی زمان نوبت
    /// </summary>
    /// <param name="onlineReserveTimeDto">زمان ویزیت و نوع ویزیت</param>
    Task ValidateReserveTimeAsync(DTOs.Requests.ReserveTime.ValidateReserveTimeDto onlineReserveTimeDto);

    /// <summary>
    /// دریافت نوبت خالی پزشک در بازه مشخص
    /// </summary>
    /// <param name="getRangeTimesDto">زمان شروع و پایان</param>
    Task<List<GetFreeTimesResponse>> DoctorTimesInRangeAsync(GetRangeTimesDto getRangeTimesDto);
}
