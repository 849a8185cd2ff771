/*
 * Forwards Ditas requests to the EPres service. Each public method rejects a null request and
 * hands it, with an endpoint suffix, to PostAsync. PostAsync serialises the body, builds headers
 * through GetDefaultHeaders, posts through the base class's PostWithFallback, checks the status
 * and returns the Data field of the wrapped response. GetDefaultHeaders reads the current center's
 * Sepas setting and the package PID for the request's service id from the database. Every call
 * therefore fails with BadRequestException, before any HTTP traffic, unless both are stored for
 * that center.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.Ditas.Dtos;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Ditas;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Common;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.Common;
using RestSharp;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using System.Text;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

public class EPresDitasServiceApi : BaseEpresApiService, IScopedDependency, IEPresDitasServiceApi, IDitasService
{
    private readonly IHttpService _httpService;
    private readonly ICenterService _centerService;
    /// <summary>
    /// Only read, in GetDefaultHeaders, through no-tracking queries; nothing here writes to it.
    /// </summary>
    private readonly ApplicationDbContext _context;

    public EPresDitasServiceApi(IHttpService httpService, ICacheService cacheService, IHttpContextAccessor ctx,
        IJwtService jwtService, IOptions<AppConfiguration> options, ICenterService centerService,
        ApplicationDbContext context) : base(cacheService, ctx, jwtService, options)
    {
        _httpService = httpService;
        _centerService = centerService;
        _context = context;
    }

    public async Task<DitasHasMetricResponse> HasMetric(DitasSimpleHasMetricRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasHasMetricResponse>("/HasMetric", request);
    }

    /// <summary>
    /// Returns Data as an untyped object, so callers get whatever Json.NET builds for an untyped
    /// member rather than a DTO.
    /// </summary>
    public async Task<object> IdentityInquiry(DitasIdentityInquiryRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<object>("/IdentityInquiry", request);
    }

    public async Task<object> GetListInsurerReimbursement(DitasListInsurerReimbursementDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<object>("/GetListInsurerReimbursement", request);
    }

    public async Task<object> GetInsurerReimbursement(DitasGetInsurerReimbursementDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<object>("/GetInsurerReimbursement", request);
    }

    public async Task<object> ListSaveLaboratoryResult(DitasListSaveLaboratoryResultRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<object>("/ListSaveLaboratoryResult", request);
    }

    /// <summary>
    /// IDitasService's form of ListSaveLaboratoryResult: the request, of any type, is sent as it is,
    /// under the laboratory save's package.
    /// </summary>
    public async Task<object> LISSaveLaboratoryResult(object request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        // The new, empty DTO is passed only so GetDefaultHeaders reads its DitasServiceId and
        // finds the matching package PID. The caller's request is what gets serialised.
        return await PostAsync<object>("/ListSaveLaboratoryResult", new DitasListSaveLaboratoryResultRequestDto(), request);
    }

    public async Task<DitasGetProviderSchedulingResponse> GetProviderScheduling(DitasGetProviderSchedulingRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasGetProviderSchedulingResponse>("/GetProviderScheduling", request);
    }

    public async Task<DitasGetNearProviderSchedulingResponse> GetNearProviderScheduling(DitasGetNearProviderSchedulingRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasGetNearProviderSchedulingResponse>("/GetNearProviderScheduling", request);
    }

    public async Task<DitasGetProviderSchedulingByLocationResponse> GetProviderSchedulingByLocation(DitasGetProviderSchedulingByLocationRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasGetProviderSchedulingByLocationResponse>("/GetProviderSchedulingByLocation", request);
    }

    public async Task<DitasRemoveAppointmentResponse> RemoveAppointment(DitasRemoveAppointmentRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasRemoveAppointmentResponse>("/RemoveAppointment", request);
    }

    public async Task<DitasSetAppointmentResponse> SetAppointment(DitasSetAppointmentRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasSetAppointmentResponse>("/SetAppointment", request);
    }

    public async Task<DitasGetRemovedProviderSchedulingListResponse> GetRemovedProviderSchedulingList(DitasGetRemovedProviderSchedulingListRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasGetRemovedProviderSchedulingListResponse>("/GetRemovedProviderSchedulingList", request);
    }

    public async Task<DitasGetAppointmentStatusResponse> GetAppointmentStatus(DitasGetAppointmentStatusRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasGetAppointmentStatusResponse>("/GetAppointmentStatus", request);
    }

    public async Task<DitasGetAppointmentByTQIDResponse> GetAppointmentByTQID(DitasGetAppointmentByTQIDRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<DitasGetAppointmentByTQIDResponse>("/GetAppointmentByTQID", request);
    }

    public async Task<object> SymetricHealthInsuranceClaimAnalisys(DitasSymetricHealthInsuranceClaimAnalisysRequest request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<object>("/SymetricHealthInsuranceClaimAnalisys", request);
    }

    public async Task<object> HisLiveAdmission(DitasHisLiveAdmissionRequestDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));
        return await PostAsync<object>("/HisLiveAdmission", request);
    }


    /// <summary>
    /// Shared path for every Ditas call: serialises the request, posts it to "/api/Ditas" plus the
    /// given suffix, checks the status, and unwraps the Data field. For example, "/HasMetric"
    /// becomes "/api/Ditas/HasMetric". Content given apart is sent in the request's place.
    /// </summary>
    private async Task<TResponse> PostAsync<TResponse>(string url, IDitasServiceIdentifier request, object content = null)
    {
        var serviceUrl = "/api/Ditas";
        Ensure.ArgumentNotNull(request, nameof(request));
        var body = JsonConvert.SerializeObject(content ?? request);

        // Headers are awaited first, so a missing Sepas setting or PID throws before any request
        // is posted.
        var response = await PostWithFallback(_httpService, $"{serviceUrl}{url}", body, await GetDefaultHeaders(request));
        // The body is parsed only once CheckResponseStatusCode has returned for this response.
        CheckResponseStatusCode(response);

        // If the reply has no Data field, the result is the default of TResponse.
        return JsonConvert.DeserializeObject<BaseEPresApiResponse<TResponse>>(response.Content).Data;
    }

    /// <summary>
    /// Builds the headers for a Ditas call from the base headers plus three center-specific ones.
    /// The PID depends on the request's service id, while the auth code and credentials come from
    /// the center's Sepas setting.
    /// </summary>
    private async Task<Dictionary<string, string>> GetDefaultHeaders(IDitasServiceIdentifier ditasService)
    {
        // The center is either an office or a clinic, and IsOffice decides which table and which
        // id (OfficeId or ClinicId) the setting is read from.
        var centerInfo = _centerService.GetCenterId();
        SepasSetting? sepasSetting;
        if (centerInfo.IsOffice)
            sepasSetting = await _context.Offices.AsNoTracking().Where(x => x.Id == centerInfo.OfficeId)
                .Select(x => x.SepasSetting)
                .FirstOrDefaultAsync();
        else
            sepasSetting = await _context.Clinics.AsNoTracking().Where(x => x.Id == centerInfo.ClinicId)
                .Select(x => x.SepasSetting)
                .FirstOrDefaultAsync();
        // Covers both a missing office or clinic row and a row whose setting is null.
        if (sepasSetting is null)
            throw new BadRequestException("تنظیمات سپاس برای این مرکز انجام نشده است");
        // A setting that exists but fails IsValidState is rejected with its own message, before
        // any package lookup.
        if (!sepasSetting.IsValidState())
            throw new BadRequestException("تنظیمات  سپاس ناقص است ");

        // A null or empty DitasServiceId falls back to "CisOperationalMode". For example, a
        // request whose id is "" looks up the package stored under that name.
        var serviceId = ditasService.DitasServiceId;
        if (string.IsNullOrEmpty(ditasService.DitasServiceId))
            serviceId = "CisOperationalMode";
        // FilterCenter limits packages to the current center. With no ordering, if several rows
        // share the service id, the row picked is not fixed.
        var pid = await _context.SepasPackages.FilterCenter(centerInfo).Where(x => x.ServiceId == serviceId)
            .Select(x => x.Pid)
            .FirstOrDefaultAsync();
        // A null, empty or whitespace PID is treated as not registered.
        if (string.IsNullOrWhiteSpace(pid))
            throw new BadRequestException("PID سرویس مورد نظر در این مرکز به ثبت نرسیده است");
        var headers = GetHeaders();
        headers.Add("x-pid", pid);
        headers.Add("x-authCode", sepasSetting.AuthorizationCode);

        // Username and password are joined with a colon and Base64-encoded from UTF-8. For
        // example, "u" and "p" give "u:p", which is sent as "dTpw".
        var sepasKey = $"{sepasSetting.Username}:{sepasSetting.Password}";
        headers.Add("x-credentials", Convert.ToBase64String(Encoding.UTF8.GetBytes(sepasKey)));
        return headers;
    }
}
