/*
 * Forwards Tamin paraclinic service-delivery operations to an external EPres API over HTTP. These
 * operations list, create and delete prescriptions, and register diagnoses, dialysis,
 * physiotherapy and referrals. Every public method follows the same sequence: build per-request
 * headers with GetDefaultHeaders, send through one of the base class's fallback HTTP helpers,
 * check the status code, then unwrap the BaseEPresApiResponse envelope and return only its Data.
 * GetDefaultHeaders depends on the current HTTP request. It reads the DoctorId header, resolves
 * the database context and center service from the request's services, and picks one of two
 * credential schemes from an application setting.
 */
using VelraNo.Shared.Common;
using Microsoft.Extensions.Options;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Tamin.DeliveryServices;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

public class EPresTaminDeliverServiceApi : BaseEpresApiService, IEPresTaminDeliverServiceApi, IScopedDependency
{
    /// <summary>
    /// Transport passed to every fallback call; the cache, JWT and options dependencies go to the
    /// base class instead.
    /// </summary>
    private IHttpService _httpService;
    /// <summary>
    /// Kept here as well as in the base because GetDefaultHeaders and GetDoctorId read the current
    /// request's headers and services through it.
    /// </summary>
    private IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Queried on every header build to choose between the legacy and the token-based credential
    /// scheme.
    /// </summary>
    private IAppSettingService _appSettingService;

    public EPresTaminDeliverServiceApi(IHttpService httpService, ICacheService cacheService, IHttpContextAccessor httpContextAccessor,
        IJwtService jwtService, IOptions<AppConfiguration> options, IAppSettingService appSettingService)
        : base(cacheService, httpContextAccessor, jwtService, options)
    {
        _httpService = httpService;
        _httpContextAccessor = httpContextAccessor;
        _appSettingService = appSettingService;
    }

    public async Task<TaminDeliverBaseResponse<List<TaminDeliverGetParaEpresListDto>>> GetParaEPrescListAsync(string nationalCode, string trackingCode)
    {
        // Both values go into the query string as given; neither is checked for null or empty
        // here.
        var query = new NameValueCollection { { "nationalCode", nationalCode }, { "trackingCode", trackingCode } };
        // Headers are built before anything is sent, so a missing doctor header, para id or doctor
        // setting ends the call with an exception and no HTTP request.
        var headers = await GetDefaultHeaders();

        var response = await GetWithFallback(_httpService,
            "/api/TaminServiceDelivery/GetParaEPrescList", query, headers);

        // Runs before parsing; after it, only the envelope's Data is returned, so other envelope
        // fields are dropped here.
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<List<TaminDeliverGetParaEpresListDto>>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> CreateParPrescAsync(TaminDeliverCreateParaClinicPresDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminServiceDelivery/CreateParPresc", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> RegisterDiagnosisAsync(TaminDeliverRegisterDiagnosisRequestDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminServiceDelivery/RegisterDiagnosis", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> DelEprescAsync(string requestId)
    {
        var headers = await GetDefaultHeaders();
        var response = await DeleteWithFallback(_httpService,
            $"/api/TaminServiceDelivery/DelEpresc/{requestId}", headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> CreateLabPrescAsync(TaminDeliverCreateLabPrescDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminSerivceDeliveryController/CreateLabPresc", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> RequestParPresAsnadByIdAsync(TaminDeliverRequestParPrescAsnadByIDRequestDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminServiceDelivery/RequestParPresAsnadById", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> RegisterDialPresAsync(TaminDeliverCreateDialRequestDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminServiceDelivery/RegisterDialPres", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> DeleteDialPresAsync(int registerId)
    {
        var headers = await GetDefaultHeaders();
        // The int is formatted into the path, e.g. registerId 17 gives
        // /api/TaminServiceDelivery/DeleteDialPres/17.
        var response = await DeleteWithFallback(_httpService,
            $"/api/TaminServiceDelivery/DeleteDialPres/{registerId}", headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> ReferRequestAsync(TaminDeliverReferRequestDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminServiceDelivery/ReferRequest", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> CreatePrescWithWarningAsync(TaminDeliverCreatePrescWithWarningDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminSerivceDeliveryController/CreatePrescWithWarning", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> CreateNonElEprescAsync(TaminDeliverCreatePrescWithWarningDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminSerivceDeliveryController/CreateNonElEpresc", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> CreatePhysioPrescAsync(TaminDeliverCreatePhysioPrescDto request)
    {
        var headers = await GetDefaultHeaders();
        var response = await PostWithFallback(_httpService,
            "/api/TaminSerivceDeliveryController/CreatePhysioPresc", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    public async Task<TaminDeliverBaseResponse<object>> CreatePhysioSessionAsync(TaminApplyPhysioSessionDto request)
    {
        var headers = await GetDefaultHeaders();
        // This operation is sent with PUT, unlike the creators above, which POST.
        var response = await PutWithFallback(_httpService,
            "/api/TaminSerivceDeliveryController/CreatePhysioSession", request, headers);
        CheckResponseStatusCode(response);
        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponse<object>>>(response.Content!).Data;
    }

    // ---------------------------------------------------------------------
    // Helpers
    // ---------------------------------------------------------------------
    private TResult Desrialize<TResult>(string content)
    {
        // The null-forgiving operator only silences the compiler: a body of literal null yields
        // null, and a null content string makes JsonConvert throw ArgumentNullException.
        return JsonConvert.DeserializeObject<TResult>(content)!;
    }

    private async Task<Dictionary<string, string>> GetDefaultHeaders()
    {
        // Resolved first, so a missing or non-numeric DoctorId header fails before any database
        // work; reaching the next line also means HttpContext is non-null for the ! accesses
        // below.
        var doctorId = GetDoctorId();

        // Taken from the request's service scope rather than the constructor, so the context is
        // the one used by the rest of the current request.
        var context = _httpContextAccessor.HttpContext!.RequestServices.GetRequiredService<ApplicationDbContext>();
        var centerService = _httpContextAccessor.HttpContext!.RequestServices.GetRequiredService<ICenterService>();
        var centerInfo = centerService.GetCenterId();

        // Null when the doctor has no Tamin settings in this center; that is checked only after
        // the para id, so a center lacking a para id reports that error first.
        var doctorInfo = await context.TaminDoctorSettings
            .FilterCenter(centerInfo)
            .FirstOrDefaultAsync(x => x.DoctorId == doctorId);

        var paraId = string.Empty;

        // Office centers read TaminParaId from Offices by OfficeId, all others from Clinics by
        // ClinicId; a missing row gives null, which the whitespace check below treats like empty.
        if (centerInfo.IsOffice)
        {
            paraId = await context.Offices
                .Where(x => x.Id == centerInfo.OfficeId)
                .Select(x => x.TaminParaId)
                .FirstOrDefaultAsync();
        }
        else
        {
            paraId = await context.Clinics
                .Where(x => x.Id == centerInfo.ClinicId)
                .Select(x => x.TaminParaId)
                .FirstOrDefaultAsync();
        }

        if (string.IsNullOrWhiteSpace(paraId))
            throw new BadRequestException("شناسه پاراکلینیکی مرکز وارد نشده است");

        if (doctorInfo == null)
            throw new BadRequestException("تنظیمات ارائه خدمات پاراکلینیکی پزشک انجام نشده است");

        // The doctor settings' own validation supplies the message handed back to the caller.
        var (isValidForServiceDelivery, message) = doctorInfo.ValidateForServiceDelivery();
        if (!isValidForServiceDelivery)
            throw new BadRequestException(message);

        var application = await _appSettingService.GetAsync();

        // In the legacy scheme the doctor's stored service-delivery username and password travel
        // as headers, and NewAuthVersionRequired is sent as "False", the way bool.ToString renders
        // it.
        if (!application.UseNewTaminAuth)
        {
            var defaultHeadersWithOutNewAuth = GetHeaders();
            defaultHeadersWithOutNewAuth.Add("TaminParaId", paraId);
            defaultHeadersWithOutNewAuth.Add("ServiceDeliveryUsername", doctorInfo.ServiceDeliveryUsername);
            defaultHeadersWithOutNewAuth.Add("ServiceDeliveryPassword", doctorInfo.ServiceDeliveryPassword);
            defaultHeadersWithOutNewAuth.Add("NewAuthVersionRequired", false.ToString());
            return defaultHeadersWithOutNewAuth;
        }

        // The token scheme needs a stored token that has not expired; both failures raise
        // UnauthorizedException rather than BadRequestException.
        if (!doctorInfo.IsTokenProvided())
            throw new UnauthorizedException("احراز هویت کاربر در سامانه تامین انجام نشده است ");

        if (doctorInfo.IsTokenExpired())
            throw new UnauthorizedException("نشست پزشک در سامانه تامین به پایان رسیده است لطفا مجددا اقدام به احراز هویت نمایید ");

        // Dictionary.Add throws ArgumentException if GetHeaders already returned any of these
        // keys, so the base headers must not contain them.
        var defaultHeadersWithNewAuth = GetHeaders();
        defaultHeadersWithNewAuth.Add("NewAuthVersionRequired", true.ToString());
        defaultHeadersWithNewAuth.Add("TaminParaClinicToken", doctorInfo.AuthToken);
        defaultHeadersWithNewAuth.Add("TaminParaId", paraId);

        return defaultHeadersWithNewAuth;
    }

    /// <summary>
    /// Returns the integer in the request's DoctorId header, e.g. "42" gives 42. A missing header,
    /// "abc", or no current HttpContext (the ?. yields null and `is true` fails) all throw
    /// BadRequestException.
    /// </summary>
    private int GetDoctorId()
    {
        StringValues authHeaderToken = default;

        // A header sent twice turns into "1,2" under StringValues.ToString, which int.TryParse
        // rejects, so that case also throws.
        if (_httpContextAccessor.HttpContext?.Request.Headers.TryGetValue("DoctorId", out authHeaderToken) is true &&
            int.TryParse(authHeaderToken.ToString(), out var doctorId))
        {
            return doctorId;
        }

        throw new BadRequestException(" هدر اطلاعات پزشک به درستی تنظیم نشده است");
    }
}
