/*
 * Sends SMS messages through an external HTTP SMS server and keeps local records of them in the
 * database. Every request to that server goes through one of the two ExecuteAsync helpers. They
 * build a RestClient on the configured base URL, turn transport failures and server-reported
 * errors into BadRequestException, and return the deserialized body. Center-scoped calls first get
 * a bearer token from GetTokenAsync, which logs in with the SMS credentials stored on the clinic
 * or office row; RegisterOnSmsServerAsync is the method here that writes them, and without them
 * GetTokenAsync throws. Confirmation codes are kept either on the user row or in the cache keyed
 * by mobile, and VerifyAnonymousConfirmationCode reads that same cache.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using RestSharp;
using AutoMapper;
using AutoMapper.QueryableExtensions;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Sms;
using VelraNo.Application.DTOs.Requests.SmsApi;
using VelraNo.Application.DTOs.Responses.Sms;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Extensions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Application.Contracts.Services.Common;
using ISmsService = LicenseManager.Services.Services.ISmsService;

namespace VelraNo.Infrastructure.Services;

public class SmsService : ISmsService, IScopedDependency
{
    private readonly string _baseUrl;
    /// <summary>
    /// Copied into every registration request by RegisterApiServerAsync.
    /// </summary>
    private readonly int _serverId;
    private readonly ApplicationDbContext _context;
    /// <summary>
    /// Credentials of the single service-wide SMS account used by SendConfirmationCode and the
    /// one-argument SendAnonymousConfirmationCode, as opposed to the per-center credentials that
    /// GetTokenAsync reads from the database.
    /// </summary>
    private readonly string _albenorSmsUsername;
    private readonly string _albenorSmsPassword;
    /// <summary>
    /// Minutes an anonymous confirmation code stays cached. The same value appears in the
    /// resend-refusal message and in the expiry time returned to the caller, so changing it changes
    /// all three together.
    /// </summary>
    private const int MemoryCacheExpireMinute = 3;

    private readonly ICacheService _cacheService;

    private readonly ICenterService _centerService;
    private readonly ILogger<SmsService> _logger;
    private readonly IMapper _imapper;

    public SmsService(IOptions<AppConfiguration> options,
        ApplicationDbContext context,
        ICacheService cacheService,
        ICenterService centerService,
        ILogger<SmsService> logger,
        IMapper imapper)
    {
        // Settings are read once, when the instance is built, and are held in the fields below for
        // its lifetime.
        var config = options.Value;
        _baseUrl = config.Setting.BaseSmsApiUrl;
        _serverId = config.Setting.ServerId;
        _albenorSmsUsername = config.Setting.AlbenorSmsUsername;
        _albenorSmsPassword = config.Setting.AlbenorSmsPassword;
        _context = context;
        _cacheService = cacheService;
        _centerService = centerService;
        _logger = logger;
        _imapper = imapper;
    }

    /// <summary>
    /// Sends one text to every number in Mobiles in a single server call, then records one Sms row
    /// per mobile. With raiseException false, a failed call is logged, success stays false and the
    /// rows are still saved with IsSuccess false. With true, the exception propagates before
    /// anything is saved. Token errors from GetTokenAsync are thrown either way, because that call
    /// sits outside the try. The returned id is set only for scheduled messages.
    /// </summary>
    public async Task<(bool result, int? messageCode)> SendSimpleAsync(SimpleSmsDto simpleSmsDto, bool raiseException = true)
    {
        Ensure.ArgumentNotNull(simpleSmsDto, nameof(simpleSmsDto));

        var (token, _) = await GetTokenAsync(simpleSmsDto.ClinicId, simpleSmsDto.OfficeId);

        var request = new RestRequest("/api/sms/SendSimple", Method.Post);
        request.AddHeader("Authorization", $"Bearer {token}");
        // The CenterSms header is added only for center messages; its value is the string produced
        // by true.ToString().
        if (simpleSmsDto.IsCenterSms)
            request.AddHeader("CenterSms", true.ToString());
        request.AddJsonBody(simpleSmsDto);

        var success = false;
        int? smsId = null;
        try
        {
            // Immediate sends need no response data, so the non-generic ExecuteAsync is used. A
            // scheduled send (SendDate set) returns the saved schedule, and its Id is kept in
            // smsId for the local rows and for the caller.
            if (simpleSmsDto.SendDate is null)
            {
                var response = await ExecuteAsync(request);
                // StatusCode is the field inside the deserialized body, not the HTTP status, so
                // success depends on what the server writes there.
                success = response?.StatusCode == 200;
            }
            else
            {
                //برای پیامک های زمان بندی شده
                var scheduledSmsResponse = await ExecuteAsync<SavedScheduledSsmsResponse>(request);
                success = scheduledSmsResponse?.StatusCode == 200;
                smsId = scheduledSmsResponse?.Data?.Id;
            }

        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on SmsService : SendSimpleAsync with Request:,{@RequestData}", simpleSmsDto);
            if (raiseException)
                throw;
        }

        // One row per receiver: three mobiles give three Sms rows that share Text, SendDate and
        // ScheduledSmsId. SendDate falls back to the current time for immediate sends.
        foreach (var mobile in simpleSmsDto.Mobiles)
        {
            var sms = new Sms
            {
                ClinicId = simpleSmsDto.ClinicId,
                OfficeId = simpleSmsDto.OfficeId,
                SendDate = simpleSmsDto.SendDate ?? DateTime.Now,
                Type = SmsPatternType.WithoutPattern,
                Text = simpleSmsDto.Text,
                Receiver = mobile,
                IsSuccess = success,
                ScheduledSmsId = smsId
            };
            await _context.Sms.AddAsync(sms);
        }

        // A single SaveChangesAsync writes all the rows together, after the send attempt has
        // finished.
        await _context.SaveChangesAsync();
        return (success, smsId);
    }

    /// <summary>
    /// Sends one pattern message to one mobile and records it. Any failure inside the try,
    /// including BadRequestException from ExecuteAsync, is only logged, and in that case no Sms row
    /// is saved. The result is true on every path that returns. Token failures from GetTokenAsync
    /// occur before the try and do propagate.
    /// </summary>
    public async Task<bool> SendWithPatternAsync(SendSmsWithPatternDto sendSmsWithPatternDto)
    {
        Ensure.ArgumentNotNull(sendSmsWithPatternDto, nameof(sendSmsWithPatternDto));

        var (token, _) = await GetTokenAsync(sendSmsWithPatternDto.ClinicId, sendSmsWithPatternDto.OfficeId);

        var request = new RestRequest("/api/sms/SendWithPattern", Method.Post);
        request.AddHeader("Authorization", $"Bearer {token}");
        if (sendSmsWithPatternDto.IsCenterSms)
            request.AddHeader("CenterSms", true.ToString());
        request.AddJsonBody(sendSmsWithPatternDto);

        try
        {
            var response = await ExecuteAsync(request);

            // Pattern values are stored joined with '|': the values "Sara" and "10:30" are saved
            // as "Sara|10:30".
            var sms = new Sms
            {
                ClinicId = sendSmsWithPatternDto.ClinicId,
                OfficeId = sendSmsWithPatternDto.OfficeId,
                SendDate = sendSmsWithPatternDto.SendDate ?? DateTime.Now,
                Type = sendSmsWithPatternDto.PatternType,
                Text = string.Join('|', sendSmsWithPatternDto.PatternValues),
                Receiver = sendSmsWithPatternDto.Mobile,
                IsSuccess = response?.StatusCode == 200
            };
            await _context.Sms.AddAsync(sms);
            await _context.SaveChangesAsync();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on SmsService : SendWithPatternAsync with Request:,{@RequestData}",
                sendSmsWithPatternDto);
        }

        return true;
    }

    /// <summary>
    /// Lists the messages recorded for the current center, newest first. The date filters compare
    /// only the date part, so From and UpTo each include their whole day; a From and an UpTo on the
    /// same day return everything sent that day. The Mobiles filter keeps rows whose Receiver
    /// equals any listed number, and a null or empty Mobiles applies no filter. ToPagedList handles
    /// paging and the AutoMapper projection.
    /// </summary>
    public async Task<PagedList<GetSendsSmsResponse>> GetSendSms(GetSendSmsRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));

        var centerInfo = _centerService.GetCenterId();

        var query = _context.Sms.FilterCenter(centerInfo).OrderByDescending(x => x.SendDate).AsQueryable();

        if (request.From != null)
            query = query.Where(s => s.SendDate.Date >= request.From.Value.Date);

        if (request.UpTo != null)
            query = query.Where(s => s.SendDate.Date <= request.UpTo.Value.Date);

        if (request.Mobiles?.Any() == true)
            query = query.Where(s => request.Mobiles.Any(mobile => mobile == s.Receiver));

        return await query.ToPagedList<Sms,GetSendsSmsResponse>(_imapper.ConfigurationProvider,request.PageNumber, request.PageSize);
    }

    /// <summary>
    /// Registers a center as an application on the SMS server without a token. ServerId and AppType
    /// are overwritten on the passed dto before it is serialized, so any values the caller set for
    /// them are replaced. The returned wrapper carries the generated username and password.
    /// </summary>
    public async Task<SmsApiResponse<RegisterSmsApiResponse>?> RegisterApiServerAsync(RegisterAppOnSmsApiDto registerDto)
    {
        var request = new RestRequest("/api/app/Register", Method.Post);
        registerDto.ServerId = _serverId;
        registerDto.AppType = 2;
        request.AddJsonBody(registerDto);
        var response = await ExecuteAsync<RegisterSmsApiResponse>(request);
        return response;
    }

    /// <summary>
    /// Exchanges a username and password for a token wrapper. Errors in the body are already thrown
    /// by ExecuteAsync, but GetTokenAsync still checks Data for null.
    /// </summary>
    public async Task<SmsApiResponse<LoginSmsApiResponse>?> LoginApiServerAsync(LoginSmsApiDto loginSmsApiDto)
    {
        var request = new RestRequest("/api/Auth/Login", Method.Post);
        request.AddJsonBody(loginSmsApiDto);
        var response = await ExecuteAsync<LoginSmsApiResponse>(request);
        return response;
    }

    /// <summary>
    /// Resolves the center's own credentials through GetTokenAsync and returns only the token
    /// string.
    /// </summary>
    public async Task<string> LoginApiServerAsync(GetSmsApiTokenDto loginSmsApiDto)
    {
        Ensure.ArgumentNotNull(loginSmsApiDto, nameof(loginSmsApiDto));

        var (token, _) = await GetTokenAsync(loginSmsApiDto.ClinicId, loginSmsApiDto.OfficeId);
        return token;
    }

    /// <summary>
    /// Fetches the account report with the center token and returns its Data, or null when the body
    /// has none.
    /// </summary>
    public async Task<GetSmsReportResponse?> GetSmsReportAsync(GetSmsApiTokenDto loginSmsApiDto)
    {
        Ensure.ArgumentNotNull(loginSmsApiDto, nameof(loginSmsApiDto));


        var (token, _) = await GetTokenAsync(loginSmsApiDto.ClinicId, loginSmsApiDto.OfficeId);

        var request = new RestRequest("/api/sms/GetReport", Method.Get);
        request.AddHeader("Authorization", $"Bearer {token}");

        var response = await ExecuteAsync<GetSmsReportResponse>(request);
        return response?.Data;
    }

    /// <summary>
    /// A clinic id, when present, wins and the office id is ignored; otherwise the office is looked
    /// up by officeId. Each call makes a new login and no token is cached. Missing credentials on
    /// the row, or a login whose Data is null, throw BadRequestException, so callers continue only
    /// with a token in hand.
    /// </summary>
    private async Task<(string token, string error)> GetTokenAsync(int? clinicId, int? officeId)
    {
        var token = string.Empty;
        var error = string.Empty;
        if (clinicId.HasValue)
        {
            var clinic = await _context.Clinics.FindAsync(clinicId);
            if (clinic?.SmsApiUsername == null || clinic.SmsApiPassword == null)
                throw new BadRequestException("تنظیمات پیامک مرکز انجام نشده است");
            var loginToken = await LoginApiServerAsync(new LoginSmsApiDto
                { Username = clinic.SmsApiUsername, Password = clinic.SmsApiPassword });
            if (loginToken.Data is null)
                throw new BadRequestException(string.Join(',', loginToken.Errors));
            token = loginToken.Data.Token;
        }
        else
        {
            var office = await _context.Offices.FindAsync(officeId);
            if (office?.SmsApiUsername == null || office.SmsApiPassword == null)
                throw new BadRequestException("تنظیمات پیامک مرکز انجام نشده است");

            var loginToken = await LoginApiServerAsync(new LoginSmsApiDto
                { Username = office.SmsApiUsername, Password = office.SmsApiPassword });

            if (loginToken.Data is null)
                throw new BadRequestException(string.Join(',', loginToken.Errors));

            token = loginToken.Data.Token;
        }

        return (token, error);
    }

    /// <summary>
    /// Generic helper for endpoints that return data. A status of 0, which RestSharp reports when
    /// no HTTP response arrived, becomes a connection BadRequestException. Errors in the body are
    /// joined with '|' and thrown: errors "A" and "B" give the message "A|B". Each call builds a
    /// new RestClient on _baseUrl, and request paths are resolved against it.
    /// </summary>
    private async Task<SmsApiResponse<TResponse>> ExecuteAsync<TResponse>(RestRequest request)
    {
        var client = new RestClient(_baseUrl);

        var response = await client.ExecuteAsync(request);

        if (response.StatusCode is 0)
            throw new BadRequestException("خطا در برقراری ارتباط با سرور پیامک");

        var data = JsonConvert.DeserializeObject<SmsApiResponse<TResponse>>(response.Content!);

        if (data?.Errors?.Any() == true)
            throw new BadRequestException(string.Join('|', data.Errors));

        return data!;
    }

    /// <summary>
    /// Same checks as the generic helper, for endpoints whose body carries only a status and
    /// errors; callers read StatusCode from the returned object.
    /// </summary>
    private async Task<SmsApiResponse> ExecuteAsync(RestRequest request)
    {
        var client = new RestClient(_baseUrl);

        var response = await client.ExecuteAsync(request);

        if (response.StatusCode is 0)
            throw new BadRequestException("خطا در برقراری ارتباط با سرور پیامک");

        var data = JsonConvert.DeserializeObject<SmsApiResponse>(response.Content!)!;

        if (data?.Errors?.Any() == true)
            throw new BadRequestException(string.Join('|', data.Errors));

        return data;
    }

    /// <summary>
    /// Sends a login confirmation code to the mobile stored on the user found by username. The code
    /// is drawn from 4444 to 9998, because GetInt32's upper bound is exclusive. It is saved on the
    /// user with a two-minute expiry only after the server reports status 200. BadRequestException
    /// is rethrown; any other exception is logged and the method returns false with an empty
    /// string. On success the second element holds the masked mobile, not the code.
    /// </summary>
    public async Task<(bool result, string confirmationCode)> SendConfirmationCode(string username)
    {
        try
        {
            // The lookup finds only users whose stored UserName already matches the result of
            // TrimToLower and PersianToEnglish.
            username = username.TrimToLower().PersianToEnglish();
            var user = await _context.Users.FirstOrDefaultAsync(x => x.UserName == username);
            if (user is null)
                throw new BadRequestException("اطلاعات کاربری وارد شده یافت نشد");

            // Logs in with the service-wide account from configuration rather than with a center's
            // credentials.
            var tokenData = await LoginApiServerAsync(new LoginSmsApiDto
                { Username = _albenorSmsUsername, Password = _albenorSmsPassword });

            // The mobile must be exactly 11 characters; the masking below depends on this, because
            // Substring(7, 4) reads indices 7 to 10.
            if (string.IsNullOrEmpty(user.Mobile) || user.Mobile.Length != 11)
                throw new BadRequestException(
                    "موبایل ثبت شده در سیستم معتبر نمی باشد. با پشتیبانی تماس حاصل نمائید");

            var request = new RestRequest("/api/sms/SendWithPattern", Method.Post);
            request.AddHeader("Authorization", $"Bearer {tokenData!.Data!.Token}");
            var code = RandomNumberGenerator.GetInt32(4444, 9999);
            var requestData = new SendSmsWithPatternDto
            {
                PatternValues = new[] { code.ToString() },
                PatternType = SmsPatternType.ConfirmCode,
                Mobile = user.Mobile,
            };
            request.AddJsonBody(requestData);
            var result = await ExecuteAsync(request);
            if (result.StatusCode != 200)
                return (false, string.Empty);
            user.ConfirmCode = code.ToString();
            user.ConfirmCodeExpireDate = DateTime.Now.AddMinutes(2);
            await _context.SaveChangesAsync();
            // Shows only the last four digits: "09123456789" becomes "*******6789".
            return (true, new string('*', 7) + user.Mobile.Substring(7, 4));
        }
        catch (BadRequestException)
        {
            throw;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on SmsService : SendConfirmationCode with Request:,{RequestData}", username);
        }

        return (false, string.Empty);
    }

    /// <summary>
    /// Sends a code to any mobile, whether or not it belongs to a user, and keeps it only in the
    /// cache, keyed by the mobile. The mobile must be 11 characters and start with "09". While an
    /// earlier code for that mobile is still cached, the request is refused, which limits sending
    /// to one code per MemoryCacheExpireMinute. The plain code and its expiry time are returned to
    /// the caller.
    /// </summary>
    public async Task<(bool result, string confirmationCode, DateTime? expireTime)> SendAnonymousConfirmationCode(string mobile)
    {
        try
        {
            if (string.IsNullOrEmpty(mobile) || mobile.Length != 11 || !mobile.StartsWith("09"))
                throw new BadRequestException("موبایل وارد شده معتبر نمی باشد");
            mobile = mobile.Trim();

            // VerifyAnonymousConfirmationCode reads the same cache key and clears it after a
            // match, which also lifts this resend block.
            if (_cacheService.TryGetValue<string>(mobile, out var confirmCode) && !string.IsNullOrWhiteSpace(confirmCode))
                throw new BadRequestException($"تاریخ انقضا کد تایید {MemoryCacheExpireMinute} دقیقه می باشد . لطفا پس از پایان آن برای دریافت مجدد کد اقدام نمایید");

            var tokenData = await LoginApiServerAsync(new LoginSmsApiDto
                { Username = _albenorSmsUsername, Password = _albenorSmsPassword });

            var request = new RestRequest("/api/sms/SendWithPattern", Method.Post);
            request.AddHeader("Authorization", $"Bearer {tokenData!.Data!.Token}");
            var code = RandomNumberGenerator.GetInt32(4444, 9999);
            var requestData = new SendSmsWithPatternDto
            {
                PatternValues = new[] { code.ToString() },
                PatternType = SmsPatternType.ConfirmCode,
                Mobile = mobile,
            };
            request.AddJsonBody(requestData);
            var result = await ExecuteAsync(request);
            if (result.StatusCode != 200)
                return (false, null, null);
            
            // Absolute expiry drops the code three minutes after it is stored, however often it is
            // checked. The returned expiry is computed separately from DateTime.Now.
            var options = new MemoryCacheEntryOptions()
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(MemoryCacheExpireMinute));
            _cacheService.Set(mobile, code.ToString(), options);
            return (true, code.ToString(), DateTime.Now.AddMinutes(MemoryCacheExpireMinute));
        }
        catch (BadRequestException)
        {
            throw;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on SmsService : SendAnonymousConfirmationCode with Request:,{RequestData}", mobile);
        }

        return (false, null, null);
    }

    /// <summary>
    /// Same flow as the overload above, except that the token comes from the given center's own SMS
    /// credentials through GetTokenAsync, so a center without credentials gets BadRequestException.
    /// Both overloads use the same cache keys, so a pending code from either one blocks the other
    /// for the same mobile.
    /// </summary>
    public async Task<(bool result, string confirmationCode, DateTime? expireTime)> SendAnonymousConfirmationCode(string mobile, BaseCenterDto centerInfo)
    {
        try
        {
            if (string.IsNullOrEmpty(mobile) || mobile.Length != 11 || !mobile.StartsWith("09"))
                throw new BadRequestException("موبایل وارد شده معتبر نمی باشد");
            mobile = mobile.Trim();

            if (_cacheService.TryGetValue<string>(mobile, out var confirmCode) && !string.IsNullOrWhiteSpace(confirmCode))
                throw new BadRequestException($"تاریخ انقضا کد تایید {MemoryCacheExpireMinute} دقیقه می باشد . لطفا پس از پایان آن برای دریافت مجدد کد اقدام نمایید");

            var tokenData = await GetTokenAsync(centerInfo.ClinicId,centerInfo.OfficeId);

            var request = new RestRequest("/api/sms/SendWithPattern", Method.Post);
            request.AddHeader("Authorization", $"Bearer {tokenData.token}");
            var code = RandomNumberGenerator.GetInt32(4444, 9999);
            var requestData = new SendSmsWithPatternDto
            {
                PatternValues = new[] { code.ToString() },
                PatternType = SmsPatternType.ConfirmCode,
                Mobile = mobile,
            };
            request.AddJsonBody(requestData);
            var result = await ExecuteAsync(request);
            if (result.StatusCode != 200)
                return (false, null, null);
            
            var options = new MemoryCacheEntryOptions()
                .SetAbsoluteExpiration(TimeSpan.FromMinutes(MemoryCacheExpireMinute));
            _cacheService.Set(mobile, code.ToString(), options);
            return (true, code.ToString(), DateTime.Now.AddMinutes(MemoryCacheExpireMinute));
        }
        catch (BadRequestException)
        {
            throw;
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on SmsService : SendAnonymousConfirmationCode with Request:,{RequestData}", mobile);
        }

        return (false, null, null);
    }

    /// <summary>
    /// Returns true only when a code is cached for the mobile and equals the trimmed input under an
    /// ordinal, case-insensitive comparison. A match removes the entry, so each code works once. A
    /// mismatch leaves the entry, so further tries are possible until the three-minute expiry.
    /// </summary>
    public bool VerifyAnonymousConfirmationCode(string mobile, string confirmCode)
    {
        if (!_cacheService.TryGetValue<string>(mobile, out var expectedCode)
            || !string.Equals(confirmCode.Trim(), expectedCode, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        _cacheService.Clear(mobile);
        return true;
    }

    /// <summary>
    /// Reads one page of the center's received messages from the SMS server, passing From, UpTo,
    /// the paging values and an optional Text filter as query values. Each returned item is then
    /// enriched from the local database, which costs two queries per item. Returns null when the
    /// body has no Data.
    /// </summary>
    public async Task<PagedList<ReceiveMessgesResponseDto>> GetReceivedMessagesAsync(GetReceiveMessgesParams request)
    {
        var centerInfo = _centerService.GetCenterId();
        var (token, error) = await GetTokenAsync(centerInfo.ClinicId, centerInfo.OfficeId);

        if (!string.IsNullOrEmpty(error))
        {
            throw new BadRequestException(error);
        }

        var restRequest = new RestRequest("api/sms/GetReceiveMessages", Method.Get);

        restRequest.AddHeader("Authorization", $"Bearer {token}");
        restRequest.AddParameter("From", request.From, ParameterType.QueryString, encode: true);
        restRequest.AddParameter("UpTo", request.UpTo, ParameterType.QueryString, encode: true);
        restRequest.AddParameter("PageNumber", request.PageNumber.ToString(), ParameterType.QueryString, encode: true);
        restRequest.AddParameter("PageSize", request.PageSize.ToString(), ParameterType.QueryString, encode: true);

        if (!string.IsNullOrWhiteSpace(request.Text))
        {
            restRequest.AddParameter("Text", request.Text, ParameterType.QueryString, encode: true);
        }

        var pagedList= await ExecuteAsync<PagedList<ReceiveMessgesResponseDto>>(restRequest);


        if (pagedList?.Data?.List?.Any() == true)
        {
            foreach (var item in pagedList.Data.List)
            {
                // A leading "98" is replaced with "0" so the number matches stored SmsPhone
                // values: "989123456789" becomes "09123456789".
                if (item.Mobile.StartsWith("98"))
                {
                    item.Mobile = $"0{item.Mobile.Substring(2, (item.Mobile.Length - 2))}";
                }

                // Takes the first patient with this SmsPhone; when none matches, a fixed fallback
                // label is used as Sender.
                var sender = await _context.Patients
                    .Where(x => x.SmsPhone == item.Mobile)
                    .Select(x=>x.User.FirstName + " "+x.User.LastName)
                    .FirstOrDefaultAsync();

                item.Sender = string.IsNullOrEmpty(sender)
                    ? "در سامانه به ثبت نرسیده"
                    : sender;

                // Latest note for this message in this center, from the same rows that
                // AddReceiveMessageLogAsync creates and GetReceiveMessageLogAsync lists in full;
                // null when there is none.
                item.LatestLog = await _context.SmsLogs.AsNoTracking().Include(x => x.Creator)
                    .Where(x => x.ClinicId == centerInfo.ClinicId && x.OfficeId == centerInfo.OfficeId && x.MessageId == item.Id)
                    .Select(x => new GetReceiveMessageLogsResponseDto()
                    {
                        Creator=x.Creator.FirstName + " " + x.Creator.LastName,
                        Text = x.Text,
                        Id=x.Id,
                        CreateDate=x.CreateDate
                    }).OrderByDescending(x=>x.CreateDate)
                    .FirstOrDefaultAsync();
            }
        }

        return pagedList?.Data;
    }

    /// <summary>
    /// Stores a staff note against a received message id. ClinicId and OfficeId come from the dto
    /// rather than the current center, and both must match when the notes are read back.
    /// </summary>
    public async Task AddReceiveMessageLogAsync(AddReceiveMessageLogDto addReceiveMessageLogDto)
    {
        Ensure.ArgumentNotNull(addReceiveMessageLogDto, nameof(addReceiveMessageLogDto));

        var smsLog = new SmsLog()
        {
            ClinicId = addReceiveMessageLogDto.ClinicId,
            OfficeId = addReceiveMessageLogDto.OfficeId,
            MessageId = addReceiveMessageLogDto.MessageId,
            Text = addReceiveMessageLogDto.Text,
            CreatorId = addReceiveMessageLogDto.CreatorId
        };

        await _context.SmsLogs.AddAsync(smsLog);
        await _context.SaveChangesAsync();
    }


    /// <summary>
    /// Lists every note for one message of one center, newest first, with each creator shown as
    /// first and last name.
    /// </summary>
    public async Task<List<GetReceiveMessageLogsResponseDto>> GetReceiveMessageLogAsync(
        GetReceivedMessageLogsParams getReceivedMessageLogsParams)
    {
        Ensure.ArgumentNotNull(getReceivedMessageLogsParams, nameof(getReceivedMessageLogsParams));

        return await _context.SmsLogs.AsNoTracking().Include(x => x.Creator)
            .Where(x => x.ClinicId == getReceivedMessageLogsParams.ClinicId &&
                        x.OfficeId == getReceivedMessageLogsParams.OfficeId &&
                        x.MessageId == getReceivedMessageLogsParams.MessageId).Select(x =>
                new GetReceiveMessageLogsResponseDto()
                {
                    Creator = x.Creator.FirstName + " " + x.Creator.LastName,
                    Text = x.Text,
                    Id = x.Id,
                    CreateDate = x.CreateDate
                }).OrderByDescending(x => x.CreateDate).ToListAsync();
    }

    /// <summary>
    /// Each bound is sent only when given, formatted with the invariant culture so the date text
    /// does not depend on the local culture.
    /// </summary>
    public async Task<List<GetScheduledSmsResponse>> GetScheduledSmsAsync(DateTime? from, DateTime? upTo)
    {
        var centerInfo = _centerService.GetCenterId();
        var (token, error) = await GetTokenAsync(centerInfo.ClinicId, centerInfo.OfficeId);

        if (!string.IsNullOrEmpty(error))
        {
            throw new BadRequestException(error);
        }

        var request = new RestRequest("api/sms/GetScheduledSms", Method.Get);

        request.AddHeader("Authorization", $"Bearer {token}");
        if (from.HasValue)
            request.AddParameter("from", from.Value.ToString(CultureInfo.InvariantCulture), ParameterType.QueryString, encode: true);

        if (upTo.HasValue)
            request.AddParameter("upTo", upTo.Value.ToString(CultureInfo.InvariantCulture), ParameterType.QueryString, encode: true);

        var response = await ExecuteAsync<List<GetScheduledSmsResponse>>(request);

        return response.Data;
    }

    /// <summary>
    /// Asks the server to remove a scheduled message by id. Server and connection errors are logged
    /// and swallowed, so the call completes either way. A center without SMS credentials still
    /// throws from GetTokenAsync, before the try.
    /// </summary>
    public async Task DeleteScheduledSmsAsync(int id)
    {
        var centerInfo = _centerService.GetCenterId();
        var (token, _) = await GetTokenAsync(centerInfo.ClinicId, centerInfo.OfficeId);

        var request = new RestRequest($"/api/sms/DeleteScheduledSms/{id}", Method.Post);
        request.AddHeader("Authorization", $"Bearer {token}");
        try
        {
            await ExecuteAsync(request);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error on SmsService : DeleteScheduledSmsAsync with Request:,{RequestData}", id);
        }
    }

    #region Phone Number Extraction

    /// <summary>
    /// Decodes a base64 text file as UTF-8 and sorts its lines, one number per line.
    /// validPhoneNumbers gets every trimmed line in file order. validNumbers and invalidNumbers
    /// each get every distinct value once, according to IsValidPhoneNumber, and a value already in
    /// either list goes to duplicateInFile instead. Empty input or a decoding failure gives a
    /// result flagged false; otherwise the flag is true. The work is synchronous and returned as a
    /// completed task.
    /// </summary>
    public Task<PhoneNumberExtractionResult> ExtractPhoneNumbersWithValidation(string base64Text)
    {
        var validPhoneNumbers = new List<string>();
        var validNumbers = new List<string>();
        var invalidNumbers = new List<string>();
        var duplicateInFile = new List<string>();

        try
        {
            if (string.IsNullOrWhiteSpace(base64Text))
            {
                return Task.FromResult(new PhoneNumberExtractionResult(
                    validPhoneNumbers,
                    validNumbers,
                    invalidNumbers,
                    duplicateInFile,
                    false));
            }

            var fileBytes = Convert.FromBase64String(base64Text);
            var fileContent = Encoding.UTF8.GetString(fileBytes);
            // Splitting on both "\r\n" and "\n" accepts either line ending, and empty lines are
            // dropped at this step.
            var turnNextLines = fileContent.Split(["\r\n", "\n"], StringSplitOptions.RemoveEmptyEntries);

            foreach (var num in turnNextLines)
            {
                var number = num.Trim();
                if (string.IsNullOrWhiteSpace(number))
                {
                    invalidNumbers.Add("");
                }

                validPhoneNumbers.Add(number);
                // Lines "09121234567", "12345", "09121234567" give validNumbers ["09121234567"],
                // invalidNumbers ["12345"] and duplicateInFile ["09121234567"], with all three
                // lines in validPhoneNumbers. The Any lookups scan the lists, so the cost grows
                // with the square of the line count.
                if (!validNumbers.Any(x => x == number) && !invalidNumbers.Any(x => x == number))
                {
                    if (IsValidPhoneNumber(number))
                    {
                        validNumbers.Add(number);
                    }
                    else
                    {
                        invalidNumbers.Add(number);
                    }
                }
                else
                {
                    duplicateInFile.Add(number);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine("خطا در پردازش فایل: " + ex.Message);

            return Task.FromResult(new PhoneNumberExtractionResult(
                validPhoneNumbers,
                validNumbers,
                invalidNumbers,
                duplicateInFile,
                false));
        }

        return Task.FromResult(new PhoneNumberExtractionResult(
            validPhoneNumbers,
            validNumbers,
            invalidNumbers,
            duplicateInFile,
            true));
    }

    /// <summary>
    /// Accepts only 11-character numbers: "09", then a two-digit block in 00 to 05, 10 to 22, 30 to
    /// 39 or 90 to 99, then seven digits. "09121234567" passes through the block "12", while
    /// "09412345678" fails because "41" is in no block.
    /// </summary>
    public bool IsValidPhoneNumber(string number)
    {
        string pattern = @"^09(?:0[0-5]|1[0-9]|2[0-2]|3[0-9]|9[0-9])(?!([0-9])\1{7}$)\d{7}$";
        return Regex.IsMatch(number, pattern);
    }

    #endregion

    /// <summary>
    /// Registers the current center on the SMS server and saves the returned username and password
    /// on its Office or Clinic row, where GetTokenAsync later reads them. IsOffice picks the table,
    /// and SingleAsync throws when the row does not exist. A center that already has a username is
    /// refused, so each center registers only once.
    /// </summary>
    public async Task RegisterOnSmsServerAsync(BaseCenterDto centerInfo)
    {
        if (centerInfo.IsOffice)
        {
            var office = await _context.Offices
                .Include(x => x.City)
                .ThenInclude(x => x.State)
                .ThenInclude(x => x.Organization)
                .SingleAsync(x => x.Id == centerInfo.OfficeId);

            if (office is null)
                throw new BadRequestException("اطلاعات مرکز یافت نشد");

            if (!string.IsNullOrWhiteSpace(office.SmsApiUsername))
                throw new BadRequestException("این مرکز قبلا در سرور پیامک به ثبت رسیده است");

            // OrganizationId is a random value from 1111 to 99998. The description joins the
            // center title with its city and with the organization of that city's state, which is
            // why City, State and Organization are loaded above.
            var response = await RegisterApiServerAsync(new RegisterAppOnSmsApiDto
            {
                OrganizationId = new Random().Next(1111, 99999),
                OfficeId = office.Id,
                Description = $"{office.Title} - شهر {office.City.Name} - ارگان {office.City.State.Organization.Name}",
            });
            // Credentials are saved only when a response came back; errors reported by the server
            // have already been thrown by ExecuteAsync.
            if (response is not null)
            {
                office.SmsApiUsername = response.Data.Username;
                office.SmsApiPassword = response.Data.Password;
                await _context.SaveChangesAsync();
            }
        }
        else
        {
            var clinic = await _context.Clinics
                .Include(x => x.City)
                .ThenInclude(x => x.State)
                .ThenInclude(x => x.Organization)
                .SingleAsync(x => x.Id == centerInfo.ClinicId);

            if (clinic is null)
                throw new BadRequestException("اطلاعات مرکز یافت نشد");

            if (!string.IsNullOrWhiteSpace(clinic.SmsApiUsername))
                throw new BadRequestException("این مرکز قبلا در سرور پیامک به ثبت رسیده است");

            var response = await RegisterApiServerAsync(new RegisterAppOnSmsApiDto
            {
                OrganizationId = new Random().Next(1111, 99999),
                ClinicId = clinic.Id,
                Description =
                    $"{clinic.Name} - شهر {clinic.City.Name} - ارگان {clinic.City.State.Organization.Name}",
            });
            if (response is not null)
            {
                clinic.SmsApiUsername = response.Data.Username;
                clinic.SmsApiPassword = response.Data.Password;
                await _context.SaveChangesAsync();
            }
        }
    }

    /// <summary>
    /// Posts the request to the server's cost calculation with the center token and returns its
    /// Data unchanged.
    /// </summary>
    public async Task<CalculateSmsCostResponse> CalculateSmsCostAsync(CalculateSmsCostRequest request)
    {
        var centerInfo = _centerService.GetCenterId();
        var (token, _) = await GetTokenAsync(centerInfo.ClinicId, centerInfo.OfficeId);

        var restRequest = new RestRequest("/api/sms/CalculateSmsCost", Method.Post);
        restRequest.AddHeader("Authorization", $"Bearer {token}");
        restRequest.AddJsonBody(request);

        var response = await ExecuteAsync<CalculateSmsCostResponse>(restRequest);

        return response.Data!;
    }

    /// <summary>
    /// Builds the charge URL locally without calling the server. The center's newly obtained token
    /// is placed in the utoken query value, so the link carries that login.
    /// </summary>
    public async Task<string> CreateLinkPaymentAsync(CreatePaymentLinkRequest request)
    {
        var centerInfo = _centerService.GetCenterId();
        var (token, _) = await GetTokenAsync(centerInfo.ClinicId, centerInfo.OfficeId);

        string redirectUrl = $"{_baseUrl}/payment/ChargeSmSAccount?amount={request.amount}&utoken={token}";
        return redirectUrl;
    }

    /// <summary>
    /// Charges the account of the center named in the dto, not of the current center, through a GET
    /// with the amount as a query value, and returns the transaction Data.
    /// </summary>
    public async Task<TransactionResponseDto> ManualChargeSmSAccount(ManualSmsChargeDto data)
    {
        var (token, _) = await GetTokenAsync(data.ClinicId, data.OfficeId);
        var request = new RestRequest(" /api/Transaction/ManualChargeSmSAccount", Method.Get);
        request.AddHeader("Authorization", $"Bearer {token}");
        request.AddQueryParameter("amount", data.Amount);

        var response = await ExecuteAsync<TransactionResponseDto>(request);

        return response.Data!;
    }
}
