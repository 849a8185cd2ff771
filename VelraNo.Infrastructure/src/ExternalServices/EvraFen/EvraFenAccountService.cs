/*
 * Drives single sign-on against the EvraFen CAS server. The two redirect builders send the browser
 * to the server's login or logout page with the return URL encoded as the service parameter. On
 * return, LoginAsync validates the ticket at the serviceValidate endpoint, takes the lowercased
 * username from the JSON answer and signs the user in through IAccountService. It then records the
 * username, ticket and time on that user's UserDetail row. All three public methods read
 * AuthBaseUrl from the configuration captured in the constructor and throw when it is blank.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Responses.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.ExternalServices.EvraFen.DTOs;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;
using Microsoft.EntityFrameworkCore;
using System.Web;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace VelraNo.Infrastructure.ExternalServices.EvraFen;

public class EvraFenAccountService : IEvraFenAccountService, IScopedDependency
{
    private IHttpService _httpService;
    private ApplicationDbContext _context;
    private IAccountService _accountService;
    private readonly ILogger<EvraFenAccountService> _logger;

    private readonly AppConfiguration _configuration;

    public EvraFenAccountService(IOptions<AppConfiguration> options, IHttpService httpService, ApplicationDbContext context, IAccountService accountService, ILogger<EvraFenAccountService> logger)
    {
        _httpService = httpService;
        _context = context;
        _accountService = accountService;
        _logger = logger;

        _configuration = options.Value;
    }

    /// <summary>
    /// HttpUtility.UrlEncode escapes the return URL so its own query string stays inside the
    /// service value, and a space becomes a plus sign.
    /// </summary>
    public string GetSSoLoginRedirectUrl(string returnUrl)
    {
        var authBaseUrl = _configuration.EvraFen.AuthBaseUrl;
        if (string.IsNullOrWhiteSpace(authBaseUrl))
        {
            throw new BadRequestException("تنظیمات ورود به سایت انجام نشده است");
        }
        return
            $"{authBaseUrl}/login?service=" + HttpUtility.UrlEncode(returnUrl);
    }

    public string GetSSoLogOutRedirectUrl(string returnUrl)
    {
        var authBaseUrl = _configuration.EvraFen.AuthBaseUrl;
        if (string.IsNullOrWhiteSpace(authBaseUrl))
        {
            throw new BadRequestException("تنظیمات خروج از سایت انجام نشده است");
        }
        return
            $"{authBaseUrl}/Logout?service=" + HttpUtility.UrlEncode(returnUrl);
    }

    public async Task<LoginResponse> LoginAsync(string ticket, string returnUrl)
    {
        if (string.IsNullOrWhiteSpace(_configuration.EvraFen.AuthBaseUrl))
        {
            throw new BadRequestException("تنظیمات ورود به سایت انجام نشده است");
        }
        var authBaseUrl = _configuration.EvraFen.AuthBaseUrl;
        // Under the CAS protocol the service value must match the one the ticket was issued for,
        // so returnUrl has to be the same as in the login redirect.
        var url = $"{authBaseUrl}/cas/serviceValidate?service={HttpUtility.UrlEncode(returnUrl)}&ticket={HttpUtility.UrlEncode(ticket)}&format=JSON";
        var result = await _httpService.GetAsync(url);

        // A non-success HTTP status is logged with the raw body and rejected before any parsing.
        if (!result.IsSuccessStatusCode)
        {
            _logger.LogError("ValidateSSoLogin is failed - response :{response}", result.Content);
            throw new BadRequestException("عملیات اعتبار سنجی تیکت موفقیت آمیز نبود");
        }

        var response = JsonConvert.DeserializeObject<ValidateTicketResponse>(result.Content);

        // A response can arrive with a success status yet carry an authenticationFailure element,
        // and any failure code rejects the ticket.
        if (response.ServiceResponse.AuthenticationFailure?.Code != null)
        {
            _logger.LogError("ValidateSSoLogin is failed - response :{response}", response);
            throw new BadRequestException("عملیات اعتبار سنجی تیکت موفقیت آمیز نبود");
        }

        // The name is lowercased and then trimmed, so " User1 " becomes "user1". A missing user
        // element yields null and is rejected below.
        var username = response?.ServiceResponse?.AuthenticationSuccess?.User?.ToLower().Trim();

        if (string.IsNullOrWhiteSpace(username))
        {
            _logger.LogError("ValidateSSoLogin is failed - response :{response}", result.Content);
            throw new BadRequestException("عملیات اعتبار سنجی تیکت موفقیت آمیز نبود");
        }

        // The local login runs first, and its user id keys the detail row. If saving the details
        // throws, the login result is not returned.
        var loginResult = await _accountService.LoginAsync(username);

        await UpdateUserDetails(loginResult.UserInfo.Id, username, ticket);

        return loginResult;
    }

    /// <summary>
    /// Upserts the row whose Id equals the user id. A new row is added with its EvraFen data, while
    /// an existing row must already have EvraFen set. One SaveChangesAsync persists either case,
    /// and times come from DateTime.Now, the server's local clock.
    /// </summary>
    private async Task UpdateUserDetails(int userId, string username, string ticket)
    {
        var userDetail = await _context.UserDetails.FirstOrDefaultAsync(x => x.Id == userId);

        //اگر اطلاعات کاربر وجود نداشت
        if (userDetail == null)
        {
            userDetail = new UserDetail()
            {
                Id = userId,
                EvraFen = new()
                {
                    Username = username,
                    LoginTicket = ticket,
                    LoginTicketCreateDate = DateTime.Now
                }
            };
            _context.UserDetails.Add(userDetail);
        }

        userDetail.EvraFen.Username = username;
        userDetail.EvraFen.LoginTicket = ticket;
        userDetail.EvraFen.LoginTicketCreateDate = DateTime.Now;

        await _context.SaveChangesAsync();
    }
}
