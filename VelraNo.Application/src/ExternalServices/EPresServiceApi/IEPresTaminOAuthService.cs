namespace VelraNo.Application.ExternalServices.EPresServiceApi;
/// <summary>
/// سرویس احراز هویت تأمین اجتماعی
/// </summary>
public interface IEPresTaminOAuthService
{
    /// <summary>
    /// آدرس ورود به سامانه تأمین
    /// </summary>
    string GetLoginRedirectUri(string uri, string referer, bool isParaClinicDelivery);

    /// <summary>
    /// آدرس خروج از سامانه تأمین
    /// </summary>
    string GetLogoutRedirectUri(string uri);
    /// <summary>
    /// دریافت توکن احراز هویت تأمین
    /// </summary>
    Task GetAuthTokenAsync(
        string key,
        string username,
        int? clinicId = null,
        int? officeId = null);
}
