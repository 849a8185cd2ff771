/*
 * Exposes the Tamin service-delivery endpoints of a remote API as typed async methods. Every
 * public method follows one path: build headers with GetDefaultHeaders, send the call through one
 * of the base class's GetWithFallback, PostWithFallback, PutWithFallback or DeleteWithFallback
 * helpers using a fixed relative path, pass the response to CheckResponseStatusCode, then
 * deserialize Content as BaseEPresApiResponse wrapping TaminDeliverBaseResponseV1<object> and
 * return its Data. GetDefaultHeaders takes the doctor from the incoming request's DoctorId header
 * and the center from request-scoped services. It then adds the center's TaminParaId and the
 * doctor's delivery credentials to the base headers, so every call needs an active HTTP request.
 */
using VelraNo.Shared.Common;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.Tamin.DeliveryServices;
using VelraNo.Application.Helpers;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using RestSharp;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

public class EPresTaminDeliverServiceApiV1 : BaseEpresApiService, ISingletonDependency, IEPresTaminDeliverServiceApiV1
{
    /// <summary>
    /// HTTP client handed to every *WithFallback call; the class never uses it directly.
    /// </summary>
    private IHttpService _eService;
    /// <summary>
    /// Read on each call rather than cached, so doctor, center and database access come from the
    /// request current at that moment.
    /// </summary>
    private IHttpContextAccessor _contextAccessor;

    /// <summary>
    /// Shared dependencies go to the base class; the accessor is also kept locally for header
    /// building.
    /// </summary>
    public EPresTaminDeliverServiceApiV1(IHttpService eService, ICacheService cacheService, IHttpContextAccessor contextAccessor,
        IJwtService jwtService, IOptions<AppConfiguration> options)
        : base(cacheService, contextAccessor, jwtService, options)
    {
        _eService = eService;
        _contextAccessor = contextAccessor;
    }

    /// <summary>
    /// Plain GET with a null query collection; the payload is typed as object, so Newtonsoft leaves
    /// its inner shape as JSON tokens for the caller.
    /// </summary>
    public async Task<TaminDeliverBaseResponseV1<object>> GetAcceptableParTypesAsync()
    {
        var headers = await GetDefaultHeaders();


        var response = await GetWithFallback(_eService, $"/api/TaminSerivceDeliveryV1/GetAcceptableParTypes", null,
                                             headers);

        // Runs before Content is read, so any status handling in the base class applies before
        // deserialization.
        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> GetAcceptableServiceTypesAsync()
    {
        var headers = await GetDefaultHeaders();


        var response =
            await GetWithFallback(_eService, $"/api/TaminSerivceDeliveryV1/GetAcceptableServiceTypes", null, headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> GetAcceptableParaServicesAsync()
    {
        var headers = await GetDefaultHeaders();


        var response =
            await GetWithFallback(_eService, $"/api/TaminSerivceDeliveryV1/GetAcceptableParaServices", null, headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    /// <summary>
    /// Both codes travel as query-string entries rather than in the path.
    /// </summary>
    public async Task<TaminDeliverBaseResponseV1<object>> GetParaEPrescListAsync(string nationalCode,
                                                                                 string trackingCode)
    {
        var query = new NameValueCollection
                    {
                            { "nationalCode", nationalCode },
                            { "trackingCode", trackingCode },
                    };

        var headers = await GetDefaultHeaders();


        var response =
            await GetWithFallback(_eService, $"/api/TaminSerivceDeliveryV1/GetParaEPrescList", query, headers);

        CheckResponseStatusCode(response);

        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    /// <summary>
    /// Same query-based GET pattern as the list call, keyed by requestId and parTypeCode.
    /// </summary>
    public async Task<TaminDeliverBaseResponseV1<object>> GetParaEPrescDetailAsync(string requestId, string parTypeCode)
    {
        var query = new NameValueCollection
                    {
                            { "requestId", requestId },
                            { "parTypeCode", parTypeCode },
                    };
        var headers = await GetDefaultHeaders();


        var response = await GetWithFallback(_eService, $"/api/TaminSerivceDeliveryV1/GetParaEPrescDetail", query,
                                             headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    /// <summary>
    /// Shares its DTO type with CreateLabPrescAsync; the two differ only in the endpoint path.
    /// </summary>
    public async Task<TaminDeliverBaseResponseV1<object>> CreateParPrescAsync(
            TaminDeliverCreateParaClinicPresDtoV1 request)
    {
        var headers = await GetDefaultHeaders();


        var response = await PostWithFallback(_eService,
                                              $"/api/TaminSerivceDeliveryV1/CreateParPresc",
                                              request,
                                              headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> CreateLabPrescAsync(
            TaminDeliverCreateParaClinicPresDtoV1 request)
    {
        var headers = await GetDefaultHeaders();


        var response = await PostWithFallback(_eService,
                                              $"/api/TaminSerivceDeliveryV1/CreateLabPresc",
                                              request,
                                              headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> CreatePrescWithWarningAsync(
            TaminDeliverCreatePrescWithWarningDto request)
    {
        var headers = await GetDefaultHeaders();


        var response = await PostWithFallback(_eService,
                                              $"/api/TaminSerivceDeliveryV1/CreatePrescWithWarning",
                                              request,
                                              headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> CreateNonElEprescAsync(
            TaminDeliverCreateNoneElEprescDto request)
    {
        var headers = await GetDefaultHeaders();


        var response = await PostWithFallback(_eService,
                                              $"/api/TaminSerivceDeliveryV1/CreateNonElEpresc",
                                              request,
                                              headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    /// <summary>
    /// requestId is interpolated into the path itself, and the call goes out as a DELETE with no
    /// body.
    /// </summary>
    public async Task<TaminDeliverBaseResponseV1<object>> DelEprescAsync(string requestId)
    {
        var headers = await GetDefaultHeaders();

        var response = await DeleteWithFallback(_eService, $"/api/TaminSerivceDeliveryV1/DelEpresc/{requestId}",
                                                headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> CreatePhysioPrescAsync(
            TaminDeliverCreatePhysioPrescDto request)
    {
        var headers = await GetDefaultHeaders();


        var response = await PostWithFallback(_eService,
                                              $"/api/TaminSerivceDeliveryV1/CreatePhysioPresc",
                                              request,
                                              headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    public async Task<TaminDeliverBaseResponseV1<object>> CreatePhysioSessionAsync(
            TaminApplyPhysioSessionDto request)
    {
        var headers = await GetDefaultHeaders();


        // Unlike the other create calls, this one is sent as a PUT.
        var response = await PutWithFallback(_eService,
                                             $"/api/TaminSerivceDeliveryV1/CreatePhysioSession",
                                             request,
                                             headers);

        CheckResponseStatusCode(response);


        return Desrialize<BaseEPresApiResponse<TaminDeliverBaseResponseV1<object>>>(response.Content).Data;
    }


    /// <summary>
    /// Thin generic wrapper over JsonConvert, used with the same envelope type by every endpoint
    /// method.
    /// </summary>
    private TResult Desrialize<TResult>(string content)
    {
        return JsonConvert.DeserializeObject<TResult>(content);
    }

    /// <summary>
    /// Order matters. The doctor id is read first, so a missing DoctorId header fails before any
    /// database work. The para id is checked before the doctor settings, so a center lacking
    /// TaminParaId reports that error even when the doctor settings are also absent.
    /// </summary>
    private async Task<Dictionary<string, string>> GetDefaultHeaders()
    {
        var doctorId = GetDoctorId();

        // Resolved from the request's service scope, because the class holds no DbContext or
        // ICenterService of its own.
        var context = _contextAccessor.HttpContext.RequestServices.GetRequiredService<ApplicationDbContext>();
        var centerService = _contextAccessor.HttpContext.RequestServices.GetRequiredService<ICenterService>();


        var centerInfo = centerService.GetCenterId();
        // FilterCenter limits settings to the current center, so the same doctor can have
        // different settings per center; null when no row matches.
        var doctorInfo = await context.TaminDoctorSettings.FilterCenter(centerInfo).FirstOrDefaultAsync(x => x.DoctorId == doctorId);

        var paraId = string.Empty;
        // An office center reads TaminParaId from Offices by OfficeId; any other center reads it
        // from Clinics by ClinicId.
        if (centerInfo.IsOffice)
        {
            paraId = await context.Offices.Where(x => x.Id == centerInfo.OfficeId).Select(x => x.TaminParaId)
                                  .FirstOrDefaultAsync();
        }
        else
        {
            paraId = await context.Clinics.Where(x => x.Id == centerInfo.ClinicId).Select(x => x.TaminParaId)
                                  .FirstOrDefaultAsync();
        }


        // Covers null from FirstOrDefaultAsync when no row exists, as well as an empty or
        // whitespace-only stored value.
        if (string.IsNullOrWhiteSpace(paraId))
        {
            throw new BadRequestException("شناسه پاراکلینیکی مرکز وارد نشده است");
        }

        if (doctorInfo == null)
        {
            throw new BadRequestException("تنظیمات ارائه خدمات پاراکلینیکی پزشک انجام نشده است");
        }

        // The validation's own Message becomes the BadRequestException text, so callers see the
        // specific reason.
        var validationRes = doctorInfo.ValidateForServiceDelivery();

        if (!validationRes.Success)
        {
            throw new BadRequestException(validationRes.Message);
        }

        // GetHeaders supplies the starting dictionary; Dictionary.Add throws if any of the keys
        // below is already present in it.
        var headers = GetHeaders();
        headers.Add("TaminParaId", paraId);

        headers.Add("ServiceDeliveryUsername", doctorInfo.ServiceDeliveryUsername);
        headers.Add("ServiceDeliveryPassword", doctorInfo.ServiceDeliveryPassword);
        // bool.ToString yields "False" with a capital F, which is the literal value sent.
        headers.Add("NewAuthVersionRequired", false.ToString());
        return headers;
    }


    /// <summary>
    /// Parses the DoctorId request header. A null HttpContext makes the ?. chain null, so the
    /// comparison with true fails and the method throws. "12" returns 12, while "abc" throws. Two
    /// header values become "12,13" through StringValues.ToString, which also fails to parse and
    /// throws.
    /// </summary>
    private int GetDoctorId()
    {
        if (_contextAccessor.HttpContext?.Request.Headers.TryGetValue("DoctorId", out var doctorId) ==
            true)
        {
            if (int.TryParse(doctorId.ToString(), out var intDoctorId))
                return intDoctorId;
        }

        throw new BadRequestException(" هدر اطلاعات پزشک به درستی تنظیم نشده است");
    }
}
