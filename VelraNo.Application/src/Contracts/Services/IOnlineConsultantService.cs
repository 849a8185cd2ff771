using VelraNo.Application.DTOs.Requests.OnlineConsultant;
namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// رابط سرویس مشاوره آنلاین
/// </summary>
public interface IOnlineConsultantService
{
    /// <summary>
    /// افزودن کاربر مشاور به همراه وابستگی ها
    /// </summary>
    /// <param name="addOnlineConsultantDto">اطلاعات کاربر مشاور به همراه وابستگی ها</param>
    /// <returns>شماره پیگیری مشاور و شماره رزرو در صورت موفقیت آمیز بودن</returns>
    Task<AddOnlineConsultantResponse> AddOnlineConsultantWithDependenciesAsync(AddOnlineConsultantWithDependenciesDto addOnlineConsultantDto);
    /// <summary>
    /// افزودن پیام جدید برای کاربر مشاور
    /// </summary>
    /// <param name="addConsultantMessageDto">اطلاعات پیام مشاوره</param>
    /// <param name="serverPath">آدرس سرور</param>
    Task AddOnlineConsultantMessageAsync(AddConsultantMessageDto addConsultantMessageDto, string serverPath);
    /// <summary>
    /// پرداخت هزینه مشاوره آنلاین
    /// </summary>
    /// <param name="payOnlineConsultant">اطلاعات پرداخت مشاوره آنلاین</param>
    Task PayOnlineConsultantMessageAsync(PayOnlineConsultantDto payOnlineConsultant);
    /// <summary>
    /// دریافت گفتگوی های مشاوره
    /// </summary>
    /// <param name="consultantId">شناسه مشاوره</param>
    Task<IEnumerable<GetConsultantMessageResponse>> GetConsultantMessageAsync(int consultantId);
    /// <summary>
    /// بستن مشاوره آنلاین
    /// </summary>
    /// <param name="closeConsultantDto">اطلاعات بستن مشاوره</param>
    Task CloseConsultantAsync(CloseConsultantDto closeConsultantDto);
    /// <summary>
    /// دریافت تمام مشاوره های یک کاربر
    /// </summary>
    /// <returns>شماره مشاوره، نام کاربر، آخرین پیام و زمان ارسال آن</returns>
    Task<IEnumerable<GetUserConsultantResponse>> GetUserConsultantAsync();
}
