/*
 * Forwards prescription, paraclinic, referral and lookup calls to a remote electronic-prescription
 * service under the "/api/Tamin" path. Each public method builds either a serialized body or a
 * query collection, awaits GetDefaultHeaders, sends through the base class's PostWithFallback or
 * GetWithFallback, and returns the Data member of the BaseEPresApiResponse envelope using
 * Newtonsoft. Header content depends on the UseNewTaminAuth app setting. When it is on, the
 * doctor's per-center setting is loaded from the current request's DbContext and its token is
 * checked before it is attached. POST-based methods call CheckResponseStatusCode before parsing,
 * while GET-based methods parse Content directly.
 */
using VelraNo.Shared.Common;
using Microsoft.Extensions.Options;
using System.Collections.Specialized;
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Tamin.TaminModels.dto;
using VelraNo.Application.ExternalServices.Tamin.TaminModels.Response;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using RestSharp;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

/// <summary>
/// Registered as a scoped dependency, so one instance serves one request, and it reads that
/// request's context for headers and services.
/// </summary>
public class EPresTaminServiceApi : BaseEpresApiService, IEPresTaminServiceApi, IScopedDependency
{
    /// <summary>
    /// Transport passed to every fallback call. The base class performs the actual sending.
    /// </summary>
    private readonly IHttpService httpService;
    /// <summary>
    /// Kept here as well as in the base class because GetDefaultHeaders and GetDoctorId read the
    /// current request's path, headers and service provider.
    /// </summary>
    private readonly IHttpContextAccessor _httpContextAccessor;
    /// <summary>
    /// Read on every call, so a change to UseNewTaminAuth affects the very next request without
    /// rebuilding this service.
    /// </summary>
    private readonly IAppSettingService _appSettingsService;

    public EPresTaminServiceApi(IHttpService httpService, ICacheService cacheService, IHttpContextAccessor httpContextAccessor,
        IJwtService jwtService, IOptions<AppConfiguration> options, IAppSettingService appSettingsService)
        : base(cacheService, httpContextAccessor, jwtService, options)
    {
        this.httpService = httpService;
        _httpContextAccessor = httpContextAccessor;
        _appSettingsService = appSettingsService;
    }

    #region Prescription

    /// <summary>
    /// Relative prefix for every endpoint. For example, GetBaseUrl() + "/RegisterPrescription"
    /// yields "/api/Tamin/RegisterPrescription".
    /// </summary>
    public string GetBaseUrl() => "/api/Tamin";

    /// <summary>
    /// Serializes with System.Text.Json but deserializes with Newtonsoft, so property naming must
    /// agree across both libraries. Headers are fetched per call, and the status check runs before
    /// Content is read.
    /// </summary>
    public async Task<TaminApiResponse<TaminRegistrationPrescriptionResponse>> RegisterPrescription(TaminIssuingElectronicPrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The body is passed as an already serialized JSON string, the same pattern the other POST
        // methods use.
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/RegisterPrescription", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<TaminRegistrationPrescriptionResponse>>>(response.Content!)!
            .Data;
    }

    /// <summary>
    /// Same flow as RegisterPrescription. It posts to "/RegisterParaClinic" and returns the same
    /// response type.
    /// </summary>
    public async Task<TaminApiResponse<TaminRegistrationPrescriptionResponse>> RegisterParaClinic(TaminrRegisterParaClinicPrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/RegisterParaClinic", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<TaminRegistrationPrescriptionResponse>>>(response.Content!)!
            .Data;
    }

    public async Task<TaminApiResponse<List<TaminGetPrescriptionDto>>> GetPrescription(GetTaminPrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // Unlike the other POST methods, this one hands the request object itself to
        // PostWithFallback rather than a pre-serialized string, so how it is encoded is up to that
        // helper.
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/GetPrescription", request, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<List<TaminGetPrescriptionDto>>>>(response.Content!)!
            .Data;
    }

     /// <summary>
     /// Takes the same request type as GetPrescription but serializes it to a string first. The
     /// result is a list of laboratory prescription items.
     /// </summary>
     public async Task<TaminApiResponse<List<TaminGetLaboratoryPrecriptionDto>>> GetLaboratoryPrescription(GetTaminPrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/GetLaboratoryPrescription", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<List<TaminGetLaboratoryPrecriptionDto>>>>(response.Content!)!
            .Data;
    }

    /// <summary>
    /// Posts an edited prescription. The result type is shared with UpdateParaClinicPrescription.
    /// </summary>
    public async Task<TaminApiResponse<TaminUpdatePrescriptionResponse>> UpdatePrescription(EditTaminPrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/UpdatePrescription", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<TaminUpdatePrescriptionResponse>>>(response.Content!)!
            .Data;
    }

   public async Task<TaminApiResponse<TaminUpdatePrescriptionResponse>> UpdateParaClinicPrescription(EditTaminLaboratoryPrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/UpdateParaClinicPrescription", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<TaminUpdatePrescriptionResponse>>>(response.Content!)!
            .Data;
    }   
    /// <summary>
    /// Posts the delete request and unwraps a TaminDeleteResponse. Any failure signalled inside the
    /// payload is left for the caller to inspect.
    /// </summary>
    public async Task<TaminApiResponse<TaminDeleteResponse>> DeletePrescription(DeletePrescriptionDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/DeletePrescription", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<TaminDeleteResponse>>>(response.Content!)!
            .Data;
    }

    /// <summary>
    /// GetDefaultHeaders exempts calls reached through the "/api/TaminInsurance/HastMetric" route
    /// from the new-auth token headers. That exemption depends on the incoming request path, not on
    /// this endpoint.
    /// </summary>
    public async Task<TaminApiResponse<TaminHasMetricResponse>> HastMetric(TaminHasMetericDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = System.Text.Json.JsonSerializer.Serialize(request);
        var response = await PostWithFallback(httpService, GetBaseUrl() + "/HastMetric", body, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<TaminApiResponse<TaminHasMetricResponse>>>(response.Content!)!
            .Data;
    }

    /// <summary>
    /// Sends an empty-bodied POST with the type in the path. For example, serviceTyp 3 targets
    /// "/api/Tamin/GetServices/3". The payload comes back untyped as object.
    /// </summary>
    public async Task<object?> GetServices(int serviceTyp)
    {
        var response = await PostWithFallback(httpService, GetBaseUrl() + $"/GetServices/{serviceTyp}", null, headers: await GetDefaultHeaders());
        CheckResponseStatusCode(response);
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// First of the GET lookups. Values go into a NameValueCollection that GetWithFallback turns
    /// into query parameters. No status check is made before deserializing Content, and the
    /// null-forgiving operators expect both the content and the envelope to be present.
    /// </summary>
    public async Task<object?> GeNoteDetailsReferralCount(string nationalCode, string docId)
    {
        var queryParameters = new NameValueCollection
        {
            { "nationalCode", nationalCode },
            { "docId", docId }
        };

        // Headers are awaited before the request is sent, so any UnauthorizedException or
        // BadRequestException from header building stops the call before anything goes out.
        var response = await GetWithFallback(httpService, GetBaseUrl() + "/GeNoteDetailsReferralCount",
                                    queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// Three-key query lookup. For example, nationalCode, docId and trackingCode all travel as
    /// query parameters to "/FindNoteReferral".
    /// </summary>
    public async Task<object?> FindNoteReferral(string nationalCode, string docId, string trackingCode)
    {
        var queryParameters = new NameValueCollection
        {
            { "nationalCode", nationalCode },
            { "docId", docId },
            { "trackingCode", trackingCode }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/FindNoteReferral",
                                     queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// Query uses masterId plus nationalCode. The result is returned untyped.
    /// </summary>
    public async Task<object?> FindOtherNoteReferral(string masterId, string nationalCode)
    {
        var queryParameters = new NameValueCollection
        {
            { "masterId", masterId },
            { "nationalCode", nationalCode }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/FindOtherNoteReferral",
                                             queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// Only a nationalCode is sent. Any time window is applied by the remote side, not here.
    /// </summary>
    public async Task<object?> GetLatestThreeDaysReferral(string nationalCode)
    {
        var queryParameters = new NameValueCollection
        {
            { "nationalCode", nationalCode }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/GetLatestThreeDaysReferral",
                                             queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// Distinguishes the doctor's and the patient's national codes as separate query keys.
    /// </summary>
    public async Task<object?> FetchReferralCartable(string docNationalCode, string patientNationalCode, string trackingCode)
    {
        var queryParameters = new NameValueCollection
        {
            { "docNationalCode", docNationalCode },
            { "patientNationalCode", patientNationalCode },
            { "trackingCode", trackingCode }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/FetchReferralCartable",
                                 queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// Single-key query with referralId.
    /// </summary>
    public async Task<object?> ReferralList(string referralId)
    {
        var queryParameters = new NameValueCollection
        {
            { "referralId", referralId }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/ReferralList",
                                    queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }

    /// <summary>
    /// Sends id and masterParent as query keys.
    /// </summary>
    public async Task<object?> GetReferralFeedbackDetail(string id, string masterParent)
    {
        var queryParameters = new NameValueCollection
        {
            { "id", id },
            { "masterParent", masterParent }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/GetReferralFeedbackDetail",
                                             queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    /// <summary>
    /// Patient-only variant of the referral count lookup, keyed by nationalCode.
    /// </summary>
    public async Task<object?> PatientNoteDetailsReferralCount(string nationalCode)
    {
        var queryParameters = new NameValueCollection
        {
            { "nationalCode", nationalCode }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/PatientNoteDetailsReferralCount",
                                             queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }
    
    /// <summary>
    /// Same three query keys as FindNoteReferral, sent to a different endpoint.
    /// </summary>
    public async Task<object?> ReferentialPrescDetail(string nationalCode, string docId, string trackingCode)
    {
        var queryParameters = new NameValueCollection
        {
            { "nationalCode", nationalCode },
            { "docId", docId },
            { "trackingCode", trackingCode }
        };

        var response = await GetWithFallback(httpService, GetBaseUrl() + "/ReferentialPrescDetail",
                                             queryParameters, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }

    /// <summary>
    /// Passes null for the query collection because the list takes no parameters.
    /// </summary>
    public async Task<object?> GetComplaintList()
    {
        var response = await GetWithFallback(httpService, $"{GetBaseUrl()}/GetComplaintList", null, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }

        /// <summary>
        /// Parameterless GET, like GetComplaintList. The diagnosis list comes back as an untyped
        /// object.
        /// </summary>
        public async Task<object?> GetIcd10List()
    {
        var response = await GetWithFallback(httpService, $"{GetBaseUrl()}/GetIcd10List", null, headers: await GetDefaultHeaders());
        return JsonConvert
            .DeserializeObject<BaseEPresApiResponse<object?>>(response.Content!)!
            .Data;
    }

    #endregion

    #region Headers

    /// <summary>
    /// Builds the header set for each outgoing call. With the new-auth setting off, or on the
    /// HastMetric route, only the base headers are returned. Otherwise the doctor's stored token is
    /// validated and added. Whenever the setting is on, it dereferences HttpContext without a null
    /// check, so it needs an active HTTP request.
    /// </summary>
    private async Task<Dictionary<string, string>> GetDefaultHeaders()
    {
        var setting = await _appSettingsService.GetAsync();
        var newAuthVersionRequired = setting.UseNewTaminAuth;
        
        // Skip new headers for HastMetric API call
        if (newAuthVersionRequired && _httpContextAccessor.HttpContext.Request.Path
                .StartsWithSegments("/api/TaminInsurance/HastMetric"))
        {
            newAuthVersionRequired = false;
        }
        
        if (newAuthVersionRequired)
        {
            // Resolved before the database lookup, so a missing or non-numeric DoctorId header
            // fails with BadRequestException before any query runs.
            var doctorId = GetDoctorId();
            // Both services come from the request's own provider, so the lookup uses the same
            // scoped DbContext and center as the rest of the request.
            var dbc = _httpContextAccessor.HttpContext.RequestServices.GetRequiredService<ApplicationDbContext>();
            var centerDto = _httpContextAccessor.HttpContext.RequestServices.GetRequiredService<ICenterService>().GetCenterId();

            // Restricts settings to the current center, then takes the first row for this doctor.
            // A doctor with settings only in another center ends up in the null branch.
            var doctorTaminSetting = await dbc.TaminDoctorSettings
                .FilterCenter(centerDto)
                .FirstOrDefaultAsync(x => x.DoctorId == doctorId);

            // The three checks run in a fixed order: no settings row, then no token, then an
            // expired token. Each raises UnauthorizedException with a distinct user-facing
            // message.
            if (doctorTaminSetting == null)
            {
                throw new UnauthorizedException("تنظیمات نسخه نویسی تامین اجتماعی پزشک انجام نشده است");
            }

            if (!doctorTaminSetting.IsTokenProvided())
            {
                throw new UnauthorizedException("احراز هویت کاربر در سامانه تامین انجام نشده است ");
            }

            if (doctorTaminSetting.IsTokenExpired())
            {
                throw new UnauthorizedException(
                    "نشست پزشک در سامانه تامین به پایان رسیده است لطفا مجددا اقدام به احراز هویت نمایید ");
            }

            // Starts from the base headers and adds the token plus the flag's bool text, which is
            // "True" here. Add throws if GetHeaders already contains either key.
            var headers = GetHeaders();
            headers.Add("TaminEpresToken", doctorTaminSetting.AuthToken);
            headers.Add("NewAuthVersionRequired", newAuthVersionRequired.ToString());

            return headers;
        }

        // Legacy path: the base headers with no doctor token.
        return GetHeaders();
    }

    /// <summary>
    /// Reads the "DoctorId" request header and parses it as an int. For example, "42" returns 42,
    /// while a missing header, "abc", or an absent HttpContext leaves the condition false and
    /// throws BadRequestException.
    /// </summary>
    private int GetDoctorId()
    {
        if (_httpContextAccessor.HttpContext?.Request.Headers
                .TryGetValue("DoctorId", out var headerValue) == true &&
            int.TryParse(headerValue.ToString(), out var doctorId))
        {
            return doctorId;
        }

        throw new BadRequestException(" هدر اطلاعات پزشک به درستی تنظیم نشده است");
    }

    #endregion
}
