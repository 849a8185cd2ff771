/*
 * Starts a card purchase on a PC-POS terminal through the Sep payment API and reports the outcome.
 * CreatePaymentAsync takes a bearer token from the cache, or fetches one with GetAuthTokenAsync
 * and caches it. It then reads the device's terminal id, posts a StartPayment request and turns
 * the HTTP result and the service's error code into a PcPosCreatePaymentResponse. Failed
 * authentication and missing device data are thrown as BadRequestException. Transport failures,
 * non-success statuses and non-zero error codes are returned as unsuccessful responses that still
 * carry the generated transaction id. GetPaymentMessage maps those error codes to user-facing
 * text.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.DTOs.Requests.PcPos;
using VelraNo.Application.DTOs.Requests.SepPcPos;
using VelraNo.Application.DTOs.Responses.PcPos;
using VelraNo.Application.DTOs.Responses.SepPcPos;
using VelraNo.Application.Exceptions;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.Common;

namespace VelraNo.Infrastructure.Services;

public class SepPcPosService : IPcPosService, IScopedDependency
{
    #region prop
    private ApplicationDbContext _context;
    private ICacheService _cacheService;
    private IOptions<AppConfiguration> _options;
    private ILogger<SepPcPosService> _logger;

    /// <summary>
    /// Named clients from the factory. Both are called with relative paths ("connect/token",
    /// "v1/PcPosTransaction/StartPayment"), so their base addresses must come from the client
    /// registration.
    /// </summary>
    private readonly HttpClient _authClient;
    private readonly HttpClient _paymentClient;


    private AppConfiguration AppConfiguration => _options.Value;

    #endregion

    #region ctor
    public SepPcPosService(ApplicationDbContext context, IHttpClientFactory clientFactory, ICacheService cacheService, IOptions<AppConfiguration> options, ILogger<SepPcPosService> logger)
    {
        _context = context;
        _cacheService = cacheService;
        _options = options;
        _logger = logger;
        // Authentication and payment go through separate named clients, so each can have its own
        // base address and settings.
        _authClient = clientFactory.CreateClient("SepAuth");
        _paymentClient = clientFactory.CreateClient("SepPayment");

    }
    #endregion


    #region services
    public async Task<PcPosCreatePaymentResponse> CreatePaymentAsync(CreatePcPosPaymentRequestDto request)
    {
        const string sepAuthToken = "SepAuthToken";
        // The token is cached under one fixed key, so every payment and every device reuses it
        // until the cache entry lapses.
        if (!_cacheService.TryGetValue(sepAuthToken, out string accessToken))
        {
            try
            {
                var authResult = await GetAuthTokenAsync();
                accessToken = authResult.Access_Token;
                // The entry lives ten units less than Expires_In, so a token is renewed a little
                // before the server stops accepting it. For example, Expires_In 3600 is cached for
                // 3590.
                _cacheService.Set(sepAuthToken, accessToken, authResult.Expires_In - 10);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"sep auth failed :{e.Message}");
                throw new BadRequestException("احراز هویت با موفقیت انجام نشد");
            }
        }

        // Looked up by primary key with no center filter. A missing device, or one without a
        // terminal id, stops the call before any request is sent.
        var posDevice = await _context.PosDevices.FindAsync(request.PosDeviceId);

        if (posDevice == null)
        {
            throw new BadRequestException("اطلاعات دستگاه یافت نشد");
        }

        if (string.IsNullOrWhiteSpace(posDevice.TerminalId))
        {
            throw new BadRequestException("شماره ترمینال دستگاه وارد نشده است");
        }


        // A fresh GUID is made on each call and sent as both ResNum and Identifier. It is returned
        // in every response, successful or not, so the caller can match the outcome to this
        // attempt.
        var transactionId = Guid.NewGuid().ToString();

        var data = new SepPcPosCreatePaymentDto
        {
            Amount = request.Amount.ToString(),
            ResNum = transactionId,
            Identifier = transactionId,
            TransactionType = SepTransactionType.Purchase,
            AccountType = SepAccountType.Single,
            TerminalID = posDevice.TerminalId,
            
        };

        // The token is written into the payment client's default headers just before posting, so
        // this request carries the bearer token obtained above.
        _paymentClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", accessToken);
        HttpResponseMessage response;
        
        try
        {
            response = await _paymentClient.PostAsJsonAsync("v1/PcPosTransaction/StartPayment", data);   
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Sep PcPos Create Payment Failed");
            
            return new PcPosCreatePaymentResponse
            {
                IsSuccessful = false,
                Message = "خطایی در پرداخت رخ داده است مجددا تلاش کنید",
                TransactionId = transactionId
            };
        }

        

        if (!response.IsSuccessStatusCode)
        {
            // The response body is read only so that it can be logged next to the status code.
            _logger.LogError("Sep PcPos Create Payment Failed - StatusCode :{0} - Response:{1}", response.StatusCode, await response.Content.ReadAsStringAsync());

            return new PcPosCreatePaymentResponse
            {
                IsSuccessful = false,
                Message = "خطایی در پرداخت رخ داده است مجددا تلاش کنید",
                TransactionId = transactionId
            };
        }

        // A success status alone does not mean the payment started. The JSON body's ErrorCode
        // decides, and 0 is the only code treated as success.
        var result = JsonConvert.DeserializeObject<SepBaseResponse>(await response.Content.ReadAsStringAsync());

        

        if (result.ErrorCode == 0)
        {
            return new PcPosCreatePaymentResponse
            {
                Message = "درخواست پرداخت با موفقیت ثبت گردید",
                TransactionId = transactionId,
                IsSuccessful = true
            };
        }

        // Any other code is turned into a message, and the response is marked unsuccessful.
        var message = GetPaymentMessage(result.ErrorCode);

        return new PcPosCreatePaymentResponse
        {
            IsSuccessful = false,
            Message = message,
            TransactionId = transactionId
        };
    }

    /// <summary>
    /// Always throws BadRequestException. This service offers no separate connection test, and the
    /// message points the user to trying a payment instead.
    /// </summary>
    public Task<bool> TestConnectionAsync(int pcPosId)
    {
        throw new BadRequestException("از طریق پرداخت اقدام به تست نمایید");
    }
    #endregion

    #region private
    /// <summary>
    /// Requests a token from "connect/token" using the OAuth2 password grant with the configured
    /// Sep credentials. The raw JSON is deserialized into SepLoginResponse, and CreatePaymentAsync
    /// reads Access_Token and Expires_In from it.
    /// </summary>
    private async Task<SepLoginResponse> GetAuthTokenAsync()
    {
        var username = AppConfiguration.Setting.SepUsername;

        var password = AppConfiguration.Setting.SepPassword;

        // Blank credentials are rejected before any HTTP call is made.
        if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
        {
            throw new BadRequestException(" تنظیمات سِپ به درستی انجام نشده است با پشتیبانی تماس بگیرید");
        }

        // Username and password go through Uri.EscapeDataString, so characters such as & or = in
        // them cannot split the form-encoded body into extra fields.
        var credentials = new StringContent($"grant_type=password&username={Uri.EscapeDataString(username)}&password={Uri.EscapeDataString(password)}&scope=SepCentralPcPos openid", Encoding.UTF8, "application/x-www-form-urlencoded");

        var response = await _authClient.PostAsync("connect/token", credentials);

        // A non-success status throws HttpRequestException, which CreatePaymentAsync catches and
        // turns into its authentication BadRequestException.
        response.EnsureSuccessStatusCode();

        var authResult = JsonConvert.DeserializeObject<SepLoginResponse>(await response.Content.ReadAsStringAsync());
        return authResult;
    }

    /// <summary>
    /// Maps a Sep error code to display text. Some codes share a message: 13 and 79; 34, 43 and 63;
    /// 69 and 75; 80, 84 and 91. Codes without a case, such as 11, fall to the default
    /// unknown-error message.
    /// </summary>
    private string GetPaymentMessage(int errorCode)
    {
        string message;

        switch (errorCode)
        {
            case 0:
                message = " تراکنش با موفقیت انجام پذیرفت ";
                break;
            case 1:
                message = "کارت کشیده شد ";
                break;
            case 2:
                message = " مبلغ تراکنش نمی تواند از حداقل مبلغ کوچکتر باشد";
                break;
            case 3:
                message = " عدم ارتباط با دستگاه";
                break;
            case 4:
                message = " اطالعات نامعتبر";
                break;
            case 5:
                message = " صفر ریال بدهی";
                break;
            case 6:
                message = " خطا در دریافت اطالعات";
                break;
            case 7:
                message = " عدم دسترسی به این عملیات";
                break;
            case 8:
                message = " تراکنش یافت نشد";
                break;
            case 9:
                message = " ترمینال نامعتبر";
                break;
            case 10:
                message = " خطا در پاسخ";
                break;
            case 12:
                message = " تراکنش نامعتبر";
                break;
            case 13:
            case 79:
                message = " مبلغ نامعتبر";
                break;
            case 14:
                message = " خطا در مقداردهی";
                break;
            case 20:
                message = " پاسخ نامعتبر";
                break;
            case 26:
                message = " خطا در تراکنش";
                break;
            case 27:
                message = " این قبض قبال پرداخت شده است";
                break;
            case 28:
                message = " غیرقابل پرداخت";
                break;
            case 30:
                message = " خطا در قالب اطالعات";
                break;
            case 33:
                message = " تاریخ انقضای کارت سپری شده است";
                break;
            case 34:
            case 43:
            case 63:
                message = " اخطار امنیتی";
                break;
            case 38:
                message = " تعداد دفعات ورود رمز غلط بیش از حدمجاز است";
                break;
            case 51:
                message = " موجودی کافی نمی باشد";
                break;
            case 55:
                message = " رمز کارت نا معتبر است";
                break;
            case 57:
                message = " انجام تراکنش مربوطه توسط دارنده ی کارت مجاز نمی باشد";
                break;
            case 58:
                message = " انجام تراکنش مربوطه توسط پایانه ی انجام دهنده مجاز نمی باشد";
                break;
            case 61:
                message = " مبلغ تراکنش بیش از حد مجاز می باشد";
                break;
            case 68:
                message = " عدم دریافت پاسخ در زمان مناسب";
                break;
            case 69:
            case 75:
                message = "تعداد دفعات ورود رمزغلط بیش از حدمجاز است";
                break;
            case 78:
                message = "کارت غیرفعال میباشد";
                break;
            case 80:
            case 84:
            case 91:
                message = " عدم پاسخ از سوی صادرکننده ی کارت";
                break;
            case 92:
                message = " مبالغ متفاوت";
                break;
            case 97:
                message = " عدم ارتباط با مرکز";
                break;
            case 98:
                message = " لغو عملیات توسط کاربر";
                break;
            case 99:
                message = " عدم دریافت پاسخ در زمان مناسب در کارتخوان";
                break;
            case 100:
                message = "وضعیت حساب نامعتبر است";
                break;
            default:
                message = " خطای نامشخص";
                break;
        }

        return message;
    }
    
    

    #endregion
}
