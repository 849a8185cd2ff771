/*
 * Builds browser redirect addresses for the TaminOAuth login and logout endpoints of the EPres API
 * at ApiAddress, and exchanges a login key for an auth token. The token and its expiry are stored
 * on a TaminDoctorSetting row for the clinic or office, found by delivery username or else through
 * the doctor whose user national code equals that username. A setting row is created only when
 * such a doctor exists and has none in that center. The cache entry for the key is cleared at the
 * end of the exchange.
 */
using System.Linq.Expressions;
using DocumentFormat.OpenXml.Spreadsheet;
using Dto = VelraNo.Services.Dto.Requests;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Persistence.Extensions;
using VelraNo.Shared.Common;
using RestSharp;


namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi
{
    public class EPresTaminOAuthService : BaseEpresApiService, VelraNo.Application.ExternalServices.EPresServiceApi.IEPresTaminOAuthService, IScopedDependency
    {
        private IHttpService _httpService;
        private ApplicationDbContext _context;
        /// <summary>
        /// The cache, HTTP context, JWT service and options go to the base class; only the HTTP
        /// service and database context are kept here.
        /// </summary>
        public EPresTaminOAuthService(IHttpService httpService,
            ICacheService cacheService,
            IHttpContextAccessor ctx,
            IJwtService jwtService,
            IOptions<AppConfiguration> options,
            VelraNo.Persistence.DataContext.ApplicationDbContext context,
            ILogger<EPresTaminOAuthService> logger
            ) : base(cacheService, ctx, jwtService, options)
        {
            _httpService = httpService;
            _context = context;
           
        }

        public string GetLoginRedirectUri(string uri, string referer, bool isParaClinicDelivery)
        {
            // Every call makes a fresh key; the "N" format gives 32 hex digits with no hyphens.
            var key = Guid.NewGuid().ToString("N");
            // The redirect address and source are inserted as given, but for the characters that
            // would end or split a query value, which are URL encoded.
            return $"{ApiAddress}/TaminOAuth/Login?key={key}&redirectUri={QueryValue(uri)}&source={QueryValue(referer)}&isParaClinicDelivery={isParaClinicDelivery}";
        }

        /// <summary>
        /// "%" is replaced first so the escapes added after it are not encoded again; for example
        /// "a b&amp;c" becomes "a%20b%26c". A null value gives null.
        /// </summary>
        private static string QueryValue(string value) =>
            value?.Replace("%", "%25").Replace("&", "%26").Replace("#", "%23").Replace("+", "%2B").Replace(" ", "%20");

        /// <summary>
        /// Unlike the login address, this one carries no key or source.
        /// </summary>
        public string GetLogoutRedirectUri(string uri)
        {
            return $"{ApiAddress}/TaminOAuth/logout?redirectUri=" + QueryValue(uri);
        }

        public async Task GetAuthTokenAsync(string key, string username, int? clinicId = null, int? officeId = null)
        {
            // The key is sent both in the path and in the JSON body, and the status code is
            // checked before the body is deserialized.
            var response = await PostWithFallback(_httpService, "/TaminOAuth/GetAuthToken/" + key, new { key }, GetHeaders());
            CheckResponseStatusCode(response);
            var responseResult = JsonConvert.DeserializeObject<BaseEPresApiResponse<GetTaminOAuthTokenResponse>>(response.Content);
            Dto.BaseCenterDto centerDto = new Dto.BaseCenterDto(clinicId, officeId);
            // The lookup is narrowed by FilterCenter to the given clinic and office ids, so the
            // same username can have separate rows per center.
            var setting = await _context.TaminDoctorSettings.FilterCenter(centerDto).FirstOrDefaultAsync(x => x.ServiceDeliveryUsername == username);
            if (setting == null)
            {
                // When no row matches by delivery username, the username is tried as the national
                // code of a doctor's user.
                var doctorInfo = await _context.Doctors.Where(x => x.User.NationalCode == username).Select(x => new { x.Id }).FirstOrDefaultAsync();
                if (doctorInfo != null)
                {
                    var exists = await _context.TaminDoctorSettings.FilterCenter(centerDto).AnyAsync(x => x.DoctorId == doctorInfo.Id);
                    if (!exists)
                    {
                        _context.TaminDoctorSettings.Add(new TaminDoctorSetting
                        {
                            DoctorId = doctorInfo.Id,
                            CreateDate = DateTime.Now,
                            ServiceDeliveryUsername = username,
                            ServiceDeliveryPassword = string.Empty,
                            AuthToken = responseResult.Data.Token,
                            AuthTokenExpireDate = responseResult.Data.ExpiredIn,
                            ClinicId = clinicId,
                            OfficeId = officeId
                        });
                        await _context.SaveChangesAsync();
                    }
                    else
                    {
                        // This row belongs to the doctor but has another delivery username; only
                        // its token and expiry are refreshed, and the username is left unchanged.
                        setting = await _context.TaminDoctorSettings.FilterCenter(centerDto).FirstOrDefaultAsync(x => x.DoctorId == doctorInfo.Id);
                        setting.AuthToken = responseResult.Data.Token;
                        setting.AuthTokenExpireDate = responseResult.Data.ExpiredIn;
                        await _context.SaveChangesAsync();
                    }
                }
            }
            else
            {
                setting.AuthToken = responseResult.Data.Token;
                setting.AuthTokenExpireDate = responseResult.Data.ExpiredIn;
                await _context.SaveChangesAsync();
            }
            // This runs whether or not any row was saved, including when no doctor matched.
            CacheService.Clear(key);
        }
    }
}
