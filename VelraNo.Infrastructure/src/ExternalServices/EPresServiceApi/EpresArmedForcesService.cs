/*
 * Client for the ArmedForces endpoints of a remote prescription service. Each public method names
 * a fixed relative path and passes its request DTO to PostAsync or PostDynamicAsync, which
 * serialize it to JSON and send it through the inherited PostWithFallback. The headers come from
 * GetDefaultHeaders, which combines the incoming request's DoctorId header, the current center,
 * and that doctor's stored ArmedForces session values from the database. Replies are read as
 * ArmedForcesBaseResponseDto envelopes and only Data is returned. Every call needs a live
 * HttpContext, because the database, the center service and the header rules all come from the
 * current request.
 */
using VelraNo.Shared.Common;
using Microsoft.Extensions.Options;
using DNTCommon.Web.Core;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.ArmedForces;
using VelraNo.Application.ExternalServices.ArmedForces.DTOs;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;
using RestSharp;
using System.Net;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi
{
    /// <summary>
    /// PostWithFallback, CheckResponseStatusCode, GetHeaders and _httpContextAccessor are not
    /// declared here, so they come from BaseEpresApiService; GetDefaultHeaders depends on all of
    /// them.
    /// </summary>
    public class EpresArmedForcesService : BaseEpresApiService, IEpresArmedForcesService, IScopedDependency
    {
        /// <summary>
        /// Used only as the transport handed to PostWithFallback.
        /// </summary>
        private IHttpService _httpService;
        /// <summary>
        /// Source of the current request's headers and scoped services; GetDoctorId and
        /// GetDefaultHeaders read through it on every call.
        /// </summary>
        private IHttpContextAccessor _contextAccessor;

        /// <summary>
        /// The cache, JWT and options dependencies go only to the base class; this class keeps just
        /// the HTTP service and the context accessor.
        /// </summary>
        public EpresArmedForcesService(IHttpService httpService, ICacheService cacheService, IHttpContextAccessor contextAccessor,
            IJwtService jwtService, IOptions<AppConfiguration> options)
            : base(cacheService, contextAccessor, jwtService, options)
        {
            _httpService = httpService;
            _contextAccessor = contextAccessor;
        }
        #region --[AUTH]

        /// <summary>
        /// The auth calls go through the same header builder, but which of requestId, Token and
        /// sessionId get sent depends on the incoming request path, not on the URL posted here.
        /// </summary>
        public Task<List<ArmedForcesSendOtpDto.Response>> SendOtpAsync(ArmedForcesSendOtpDto.Request request)
        {
            return PostAsync<List<ArmedForcesSendOtpDto.Response>>("/api/ArmedForces/SendOtp", request);
        }
        public Task<List<ArmedForcesVerifyOtpDto.Response>> VerifyOtpAsync(ArmedForcesVerifyOtpDto.Request request)
        {
            return PostAsync<List<ArmedForcesVerifyOtpDto.Response>>("/api/ArmedForces/VerifyOtp", request);
        }
        /// <summary>
        /// LoginWithPassword and LoginWithPasswordConfirm are both in ExcludedTokenPath, so when
        /// the incoming path matches either, no Token or sessionId header is sent.
        /// </summary>
        public Task<List<ArmedForcedLoginWithPasswordDto.Response>> LoginWithPasswordAsync(ArmedForcedLoginWithPasswordDto.Request request)
        {
            return PostAsync<List<ArmedForcedLoginWithPasswordDto.Response>>("/api/ArmedForces/LoginWithPassword", request);
        }
        public Task<List<ArmedForcedLoginWithPasswordConfirmDto.Response>> LoginWithPasswordConfirmAsync(ArmedForcedLoginWithPasswordConfirmDto.Request request)
        {
            return PostAsync<List<ArmedForcedLoginWithPasswordConfirmDto.Response>>("/api/ArmedForces/LoginWithPasswordConfirm", request);
        }
        public Task<List<ArmedForcesGetCaptchaDto.Response>> GetCaptchaAsync(ArmedForcesGetCaptchaDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetCaptchaDto.Response>>("/api/ArmedForces/GetCaptcha", request);
        }
        public Task<List<ArmedForcesGetTokenByUsernameDto.Response>> GetTokenByUsernameAsync(ArmedForcesGetTokenByUsernameDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetTokenByUsernameDto.Response>>("/api/ArmedForces/GetTokenByUsername", request);
        }
        /// <summary>
        /// Sends an ArmedForcesVerifyCaptchaDto request to the EligibleCheck path and reads the
        /// reply as a list of that DTO's Response.
        /// </summary>
        public Task<List<ArmedForcesVerifyCaptchaDto.Response>> EligibleCheckAsync(ArmedForcesVerifyCaptchaDto.Request request)
        {
            return PostAsync<List<ArmedForcesVerifyCaptchaDto.Response>>("/api/ArmedForces/EligibleCheck", request);
        }
        #endregion

        #region --[کاربری و اطلاعات بیمه شده]--

        /// <summary>
        /// Hits the same CheckEligible path as CheckEligibleAsync, but through PostDynamicAsync. On
        /// a 429 status the caller gets the parsed captcha list as the result instead of an
        /// exception, and otherwise gets Data as an untyped value.
        /// </summary>
        public Task<object> CheckEligibleDynamicAsync(ArmedForcesEligibleDto.Request request)
        {
            return PostDynamicAsync<object>("/api/ArmedForces/CheckEligible", request);
        }
        /// <summary>
        /// The typed form: a 429 status surfaces as BadRequestException from PostAsync.
        /// </summary>
        public Task<List<ArmedForcesEligibleDto.Response>> CheckEligibleAsync(ArmedForcesEligibleDto.Request request)
        {
            return PostAsync<List<ArmedForcesEligibleDto.Response>>("/api/ArmedForces/CheckEligible", request);
        }
        /// <summary>
        /// Reads the reply as ResponseSecondByError rows, not as Response.
        /// </summary>
        public Task<List<ArmedForcesEligibleDto.ResponseSecondByError>> CheckEligibleByGetCaptchaAsync(ArmedForcesEligibleDto.Request request)
        {
            return PostAsync<List<ArmedForcesEligibleDto.ResponseSecondByError>>("/api/ArmedForces/CheckEligibleByGetCaptcha", request);
        }

        #endregion

        #region --[نوبت]--

        public Task<List<ArmedForcesCenterDoctorListDto.Response>> GetCenterDoctorListAsync(ArmedForcesCenterDoctorListDto.Request request)
        {
            return PostAsync<List<ArmedForcesCenterDoctorListDto.Response>>("/api/ArmedForces/GetCenterDoctorList", request);
        }
        public Task<List<ArmedForcesCreateAppointmentDto.Response>> CreateAppointmentAsync(ArmedForcesCreateAppointmentDto.Request request)
        {
            return PostAsync<List<ArmedForcesCreateAppointmentDto.Response>>("/api/ArmedForces/CreateAppointment", request);
        }
        public Task<List<ArmedForcesGetAppointmentListDto.Response>> GetAppointmentsListAsync(ArmedForcesGetAppointmentListDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetAppointmentListDto.Response>>("/api/ArmedForces/GetAppointmentsList", request);
        }
        /// <summary>
        /// The reply's Data is read as a plain list of strings rather than a DTO list.
        /// </summary>
        public Task<List<string>> DeleteAppointmentsListAsync(ArmedForcesDeleteAppointmentDto.Request request)
        {
            return PostAsync<List<string>>("/api/ArmedForces/DeleteAppointmentsList", request);
        }

        #endregion

        #region --[نسخه]--

        public Task<List<ArmedForcesRegisterPrescriptionDto.Response>> RegisterPrescriptionAsync(ArmedForcesRegisterPrescriptionDto.Request request)
        {
            return PostAsync<List<ArmedForcesRegisterPrescriptionDto.Response>>("/api/ArmedForces/RegisterPrescription", request);
        }
        public Task<List<ArmedForcesGetHistoryPresentationDto.Response>> GetHistoryPresentationAsync(ArmedForcesGetHistoryPresentationDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetHistoryPresentationDto.Response>>("/api/ArmedForces/GetHistoryPresentation", request);
        }
        public Task<List<ArmedForcesGetSubHistoryPresentationDto.Response>> GetSubHistoryPresentationAsync(ArmedForcesGetSubHistoryPresentationDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetSubHistoryPresentationDto.Response>>("/api/ArmedForces/GetSubHistoryPresentation", request);
        }
        /// <summary>
        /// Like PrintPrescribeAsync, the reply's Data is read as a plain list of strings.
        /// </summary>
        public Task<List<string>> PrintPresentationAsync(ArmedForcesPrintPresentationDto.Request request)
        {
            return PostAsync<List<string>>("/api/ArmedForces/PrintPresentation", request);
        }
        public Task<List<ArmedForcesRegisterInitialPaperPrescriptionDto.Response>> RegisterInitialPaperPrescriptionAsync(ArmedForcesRegisterInitialPaperPrescriptionDto.Request request)
        {
            return PostAsync<List<ArmedForcesRegisterInitialPaperPrescriptionDto.Response>>("/api/ArmedForces/RegisterInitialPaperPrescription", request);
        }
        public Task<List<ArmedForcesEditPrescriptionDto.Response>> EditPrescriptionAsync(ArmedForcesEditPrescriptionDto.Request request)
        {
            return PostAsync<List<ArmedForcesEditPrescriptionDto.Response>>("/api/ArmedForces/EditPrescription", request);
        }
        public Task<List<string>> PrintPrescribeAsync(ArmedForcesPrintPrescribeDto.Request request)
        {
            return PostAsync<List<string>>("/api/ArmedForces/PrintPrescribe", request);
        }
        public Task<List<ArmedForcesPrescribeHistoryDto.Response>> GetPrescribeHistoryAsync(ArmedForcesPrescribeHistoryDto.Request request)
        {
            return PostAsync<List<ArmedForcesPrescribeHistoryDto.Response>>("/api/ArmedForces/GetPrescribeHistory", request);
        }
        public Task<List<ArmedForcesGetSubHistoryDto.Response>> GetSubHistoryAsync(ArmedForcesGetSubHistoryDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetSubHistoryDto.Response>>("/api/ArmedForces/GetSubHistory", request);
        }
        public Task<List<ArmedForcesDoctorMedicalHistoryDto.Response>> GetDoctorMedicalHistoryAsync(ArmedForcesDoctorMedicalHistoryDto.Request request)
        {
            return PostAsync<List<ArmedForcesDoctorMedicalHistoryDto.Response>>("/api/ArmedForces/GetDoctorMedicalHistory", request);
        }
        public Task<List<ArmedForcesOtherDoctorMedicalHistoryDto.Response>> GetOtherDoctorMedicalHistoryAsync(ArmedForcesOtherDoctorMedicalHistoryDto.Request request)
        {
            return PostAsync<List<ArmedForcesOtherDoctorMedicalHistoryDto.Response>>("/api/ArmedForces/GetOtherDoctorMedicalHistory", request);
        }
        public Task<List<ArmedForceMedicalHistoryDoctorDetailDto.Response>> GetMedicalHistoryDoctorDetailAsync(ArmedForceMedicalHistoryDoctorDetailDto.Request request)
        {
            return PostAsync<List<ArmedForceMedicalHistoryDoctorDetailDto.Response>>("/api/ArmedForces/GetMedicalHistoryDoctorDetail", request);
        }
        public Task<List<ArmedForcesFetchPrescriptionDto.Response>> FetchPrescriptionAsync(ArmedForcesFetchPrescriptionDto.Request request)
        {
            return PostAsync<List<ArmedForcesFetchPrescriptionDto.Response>>("/api/ArmedForces/FetchPrescription", request);
        }
        public Task<List<ArmedForcedConvertByTerminologyDto.Response>> ConvertByTerminologyAsync(ArmedForcedConvertByTerminologyDto.Request request)
        {
            return PostAsync<List<ArmedForcedConvertByTerminologyDto.Response>>("/api/ArmedForces/ConvertByTerminology", request);
        }
        public Task<List<ArmedForcesInquiryPrescriptionDto.Response>> InquiryPrescriptionAsync(ArmedForcesInquiryPrescriptionDto.Request request)
        {
            return PostAsync<List<ArmedForcesInquiryPrescriptionDto.Response>>("/api/ArmedForces/InquiryPrescription", request);
        }
        public Task<List<ArmedForcesTechnicalManagerListDto.Response>> GetTechnicalManagerListAsync(ArmedForcesTechnicalManagerListDto.Request request)
        {
            return PostAsync<List<ArmedForcesTechnicalManagerListDto.Response>>("/api/ArmedForces/GetTechnicalManagerList", request);
        }
        public Task<List<ArmedForcesGetSpecialityListByNameDto.Response>> GetSpecialityListByNameAsync(ArmedForcesGetSpecialityListByNameDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetSpecialityListByNameDto.Response>>("/api/ArmedForces/GetSpecialityListByName", request);
        }
        public Task<List<ArmedForcesInquiryDoctorDto.Response>> InquiryDoctorAsync(ArmedForcesInquiryDoctorDto.Request request)
        {
            return PostAsync<List<ArmedForcesInquiryDoctorDto.Response>>("/api/ArmedForces/InquiryDoctor", request);
        }
        public Task<List<ArmedForcesGetPrescribeItemsListDto.Response>> GetPrescribeItemsListAsync(ArmedForcesGetPrescribeItemsListDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetPrescribeItemsListDto.Response>>("/api/ArmedForces/GetPrescribeItemsList", request);
        }
        public Task<List<ArmedForcesRegisterInitialPrescriptionDto.Response>> RegisterInitialPrescriptionAsync(ArmedForcesRegisterInitialPrescriptionDto.Request request)
        {
            return PostAsync<List<ArmedForcesRegisterInitialPrescriptionDto.Response>>("/api/ArmedForces/RegisterInitialPrescription", request);
        }
        public Task<List<ArmedForcesConfirmPrescriptionPresentationDto.Response>> ConfirmPrescriptionPresentationAsync(ArmedForcesConfirmPrescriptionPresentationDto.Request request)
        {
            return PostAsync<List<ArmedForcesConfirmPrescriptionPresentationDto.Response>>("/api/ArmedForces/ConfirmPrescriptionPresentation", request);
        }
        public Task<List<ArmedForcesEligibleHidDto.Response>> GetEligibleHidAsync(ArmedForcesEligibleHidDto.Request request)
        {
            return PostAsync<List<ArmedForcesEligibleHidDto.Response>>("/api/ArmedForces/GetEligibleHid", request);
        }
        #endregion

        #region --[خدمت]--
        public Task<List<ArmedForcesServiceListByTypeDto.Response>> GetAllServiceListByTypeAsync(ArmedForcesServiceListByTypeDto.Request request)
        {
            return PostAsync<List<ArmedForcesServiceListByTypeDto.Response>>("/api/ArmedForces/GetAllServiceListByType", request);
        }
        public Task<List<ArmedForcesGetServiceByTypeAndCodeDto.Response>> GetServiceByTypeAndCodeAsync(ArmedForcesGetServiceByTypeAndCodeDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetServiceByTypeAndCodeDto.Response>>("/api/ArmedForces/GetServiceByTypeAndCode", request);
        }
        public Task<List<ArmedForcesGetAllConsumptionListByShapeDto.Response>> GetAllConsumptionListByShapeAsync(ArmedForcesGetAllConsumptionListByShapeDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetAllConsumptionListByShapeDto.Response>>("/api/ArmedForces/GetAllConsumptionListByShape", request);
        }
        public Task<List<ArmedForcesGetAllConsumptionInstructionListByShapeDto.Response>> GetAllConsumptionInstructionListByShapeAsync(ArmedForcesGetAllConsumptionInstructionListByShapeDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetAllConsumptionInstructionListByShapeDto.Response>>("/api/ArmedForces/GetAllConsumptionInstructionListByShape", request);
        }
        public Task<List<ArmedForcesGetAllUnPrescribedServiceListByTypeDto.Response>> GetAllUnPrescribedServiceListByTypeAsync(ArmedForcesGetAllUnPrescribedServiceListByTypeDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetAllUnPrescribedServiceListByTypeDto.Response>>("/api/ArmedForces/GetAllUnPrescribedServiceListByType", request);
        }
        public Task<List<ArmedForcesGetPrescriptionHaveDocumentFileDto.Response>> GetPrescriptionHaveDocumentAsync(ArmedForcesGetPrescriptionHaveDocumentFileDto.Request request)
        {
            return PostAsync<List<ArmedForcesGetPrescriptionHaveDocumentFileDto.Response>>("/api/ArmedForces/GetPrescriptionHaveDocument", request);
        }
        public Task<List<ArmedForcesUploadMultipleDto.Response>> UploadMultipleAsync(ArmedForcesUploadMultipleDto.Request request)
        {
            return PostAsync<List<ArmedForcesUploadMultipleDto.Response>>("/api/ArmedForces/UploadMultiple", request);
        }
        /// <summary>
        /// Overload of GetPrescriptionHaveDocumentAsync chosen by the
        /// ArmedForcesDeleteUploadedDocumentFileDto request type; it posts to the
        /// DeleteUploadedDocument path.
        /// </summary>
        public Task<List<ArmedForcesDeleteUploadedDocumentFileDto.Response>> GetPrescriptionHaveDocumentAsync(ArmedForcesDeleteUploadedDocumentFileDto.Request request)
        {
            return PostAsync<List<ArmedForcesDeleteUploadedDocumentFileDto.Response>>("/api/ArmedForces/DeleteUploadedDocument", request);
        }
        public Task<List<ArmedForcesDeleteAuthenticityDto.Response>> DeleteAuthenticityAsync(ArmedForcesDeleteAuthenticityDto.Request request)
        {
            return PostAsync<List<ArmedForcesDeleteAuthenticityDto.Response>>("/api/ArmedForces/DeleteAuthenticity", request);
        }
        #endregion

        /// <summary>
        /// Posts an empty object to a drugs path with a fixed GUID segment. The reply's Data is
        /// read as a single ArmedForcedGetServicesModel.Response, not as a list. It still needs the
        /// DoctorId header and a doctor settings row, because headers are built the same way.
        /// </summary>
        public Task<ArmedForcedGetServicesModel.Response> UpdateArmedForcesServices()
        {
            return PostAsync<ArmedForcedGetServicesModel.Response>($"/api/drugs/UpdateArmedForcesServicesFromApi/00000000-0000-0000-0000-000000000000", new { });
        }
        #region --[Helper Methods]--
        /// <summary>
        /// Shared typed pipeline: serialize the request, build headers, post, let the base status
        /// check run, turn a 429 reply into an exception, then unwrap Data.
        /// </summary>
        private async Task<TResponse> PostAsync<TResponse>(string url, object request)
        {
            // A null request fails here, before the doctor header is read or the database is
            // touched.
            ArgumentNullException.ThrowIfNull(request);

            // Newtonsoft default settings are used, so property names go out as declared on the
            // DTO.
            var content = JsonConvert.SerializeObject(request);

            // GetDefaultHeaders is awaited while the arguments are evaluated, so a missing doctor
            // header or settings row throws before any HTTP request is sent. A null url is turned
            // into an empty string.
            var responseResult = await PostWithFallback(
                _httpService, url ?? "", content, await GetDefaultHeaders());

            // Runs before the 429 check. The 429 branch is reached only when this call returns
            // without throwing for that status.
            CheckResponseStatusCode(responseResult);

            // On 429 the captcha items from the error body are serialized back to JSON and become
            // the message of a BadRequestException, so callers of typed methods see them only in
            // the exception.
            if (responseResult.StatusCode == HttpStatusCode.TooManyRequests)
            {
                throw new BadRequestException(
                    JsonConvert.SerializeObject(ParseTooManyRequests(responseResult.Content)));
            }


            // The body is expected to be an envelope whose Data holds TResponse; every other
            // envelope field is dropped.
            var baseResponse =
                JsonConvert.DeserializeObject<ArmedForcesBaseResponseDto<TResponse>>(
                    responseResult.Content);

            return baseResponse.Data;
        }
        /// <summary>
        /// Same flow as PostAsync, but returns object so a 429 can be returned as data.
        /// CheckEligibleDynamicAsync passes object as TResponse, so Newtonsoft leaves Data as a
        /// JSON token tree.
        /// </summary>
        private async Task<object> PostDynamicAsync<TResponse>(string url, object request)
        {
            ArgumentNullException.ThrowIfNull(request);
            var content = JsonConvert.SerializeObject(request);
            var responseResult = await PostWithFallback(_httpService, url ?? "", content, await GetDefaultHeaders());

            CheckResponseStatusCode(responseResult);

            // Returns the List<CaptchaItem> itself, so callers must check the runtime type to tell
            // a captcha challenge from normal data.
            if (responseResult.StatusCode == HttpStatusCode.TooManyRequests)
                return ParseTooManyRequests(responseResult.Content);

            var baseResponse = JsonConvert.DeserializeObject<ArmedForcesBaseResponseDto<TResponse>>(responseResult.Content);
            return baseResponse.Data;
        }
        /// <summary>
        /// The 429 body is parsed twice. First as ArmedForcesBaseErrorResponseDto, whose first
        /// Errors entry is itself a JSON string, and then that string as ErrorDetail, whose Data
        /// list is returned. It assumes Errors has at least one entry.
        /// </summary>
        private static List<CaptchaItem> ParseTooManyRequests(string json)
        {
            var shit = JsonConvert.DeserializeObject<ArmedForcesBaseErrorResponseDto>(json);
            // A body of JSON null gives a null result here, which is reported with a general
            // Exception, not BadRequestException.
            if (shit == null)
                throw new Exception("Invalid error response format.");
            // Only the first error is read; any further entries in Errors are ignored.
            var shitShit = JsonConvert.DeserializeObject<ErrorDetail>(shit.Errors[0]);
            if (shitShit == null)
                throw new Exception("Invalid error detail format.");
            return shitShit.Data;
        }


        /// <summary>
        /// Builds the per-doctor header set. It starts from the base GetHeaders, always adds
        /// workStationId, and then adds requestId, Token and sessionId depending on the incoming
        /// path and on which stored values are non-blank.
        /// </summary>
        private async Task<Dictionary<string, string>> GetDefaultHeaders()
        {
            // Read first, so a missing or non-numeric DoctorId header fails before any service is
            // resolved.
            var doctorId = GetDoctorId();

            // Resolved from RequestServices, so the request-scoped DbContext is used. Calling this
            // outside an HTTP request leaves HttpContext null and fails here.
            var dbContext = _contextAccessor.HttpContext.RequestServices
                .GetRequiredService<ApplicationDbContext>();

            var _centerService = _contextAccessor.HttpContext.RequestServices
                .GetRequiredService<ICenterService>();
            // The center info carries IsOffice, OfficeId and ClinicId; it both filters the
            // settings query and picks which table supplies the center's Cid.
            var centerInfo = _centerService.GetCenterId();

            // Only SessionId, RequestId and AccessToken are projected. If several rows match the
            // doctor in this center, the first one the database yields is used.
            var epresDoctorInfo = await dbContext.ArmedForcesDoctorSettings.FilterCenter(centerInfo)
               .Where(x => x.DoctorId == doctorId)
               .Select(x => new
               {
                   x.SessionId,
                   x.RequestId,
                   x.AccessToken
               }).FirstOrDefaultAsync();

            // Every call, including the OTP and login calls, requires a settings row for this
            // doctor in the current center.
            if (epresDoctorInfo == null)
                throw new BadRequestException("تنظیمات بیمه نیروهای مسلح پزشک انجام نشده است");

            // Overwritten in both branches below; the initial value is never used.
            var centerId = string.Empty;

            // Offices and clinics keep Cid in separate tables, so IsOffice decides which id and
            // which table to query.
            if (centerInfo.IsOffice)
                centerId = await dbContext.Offices.Where(x => x.Id == centerInfo.OfficeId).Select(x => x.Cid).FirstOrDefaultAsync();
            else
                centerId = await dbContext.Clinics.Where(x => x.Id == centerInfo.ClinicId).Select(x => x.Cid).FirstOrDefaultAsync();

            // FirstOrDefaultAsync gives null when no office or clinic row matches, which ends the
            // call with a BadRequestException.
            if (centerId == null)
                throw new BadRequestException("شناسه مرکز وارد نشده است");

            // Keys added below go into the base set with Dictionary.Add, which throws if
            // GetHeaders already supplied the same key.
            var headers = GetHeaders();

            // The same fixed workStationId value is sent on every call, whatever the doctor or
            // center.
            headers.Add("workStationId", "192.168.1.1:00:1A:2B:3C:4D:5E");

            // The match is against the incoming request path, with the whole path compared ordinal
            // and ignoring case. For example "/api/armedforces/sendotp" matches the SendOtp entry
            // and suppresses requestId.
            if (!ExcludedRequestIdPath.Contains(_httpContextAccessor.HttpContext.Request.Path.ToString(), StringComparer.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(epresDoctorInfo.RequestId))
                headers.Add("requestId", epresDoctorInfo.RequestId);

            // Token is sent for any incoming path outside ExcludedTokenPath, provided the stored
            // AccessToken is non-blank.
            if (!ExcludedTokenPath.Contains(_httpContextAccessor.HttpContext.Request.Path.ToString(), StringComparer.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(epresDoctorInfo.AccessToken))
                headers.Add("Token", epresDoctorInfo.AccessToken);

            // sessionId needs both exclusions to miss. For VerifyOtp only requestId can be sent;
            // for SendOtp none of the three headers is sent; for any other path all three are sent
            // when their stored values are non-blank.
            if (!ExcludedTokenPath.Contains(_httpContextAccessor.HttpContext.Request.Path.ToString(), StringComparer.OrdinalIgnoreCase))
            {
                if (!ExcludedRequestIdPath.Contains(_httpContextAccessor.HttpContext.Request.Path.ToString(), StringComparer.OrdinalIgnoreCase) && !string.IsNullOrWhiteSpace(epresDoctorInfo.SessionId))
                    headers.Add("sessionId", epresDoctorInfo.SessionId);
            }

            return headers;
        }


        /// <summary>
        /// Incoming paths for which no Token or sessionId header is sent.
        /// </summary>
        private static readonly string[] ExcludedTokenPath =
        {
            "/api/ArmedForces/SendOtp",
            "/api/ArmedForces/VerifyOtp",
            "/api/ArmedForces/LoginWithPassword",
            "/api/ArmedForces/LoginWithPasswordConfirm",
        };

        /// <summary>
        /// Incoming paths for which no requestId or sessionId header is sent; the SendOtp path is
        /// in both lists.
        /// </summary>
        private static readonly string[] ExcludedRequestIdPath =
        {
            "/api/ArmedForces/SendOtp",
        };


        /// <summary>
        /// Returns the DoctorId header as an int. With no HttpContext the null-conditional
        /// comparison is false, so this throws instead of failing on a null reference. A repeated
        /// header becomes "5,6" through StringValues.ToString, fails int.TryParse, and also throws.
        /// </summary>
        private int GetDoctorId()
        {
            if (_contextAccessor.HttpContext?.Request.Headers.TryGetValue("DoctorId", out var doctorId) == true && int.TryParse(doctorId.ToString(), out var currentDoctorId))
                return currentDoctorId;
            throw new BadRequestException(" هدر اطلاعات پزشک به درستی تنظیم نشده است");
        }

        #endregion
    }
}
