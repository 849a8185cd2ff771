/*
 * Wraps four SMS gateway operations (credit query, single send, list send and pattern send), each
 * behind one async method that runs the same sequence. Each method rejects a null request, writes
 * the configured SMS username and password into it and awaits headers. It then posts the request
 * to a fixed relative path passed to EsbUriBuilder, hands the response to CheckResponseStatusCode
 * and deserializes the content into the matching Response type. The HTTP service, the credentials
 * and these helpers come through BaseEvraFenApi, which receives the options and IHttpService from
 * the constructor.
 */
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.ExternalServices.EvraFen.DTOs;
using VelraNo.Shared.Common;
using GetCreaditModel = VelraNo.Application.ExternalServices.EvraFen.DTOs.GetCreaditModel;
using SendSmsByPatternModel = VelraNo.Application.ExternalServices.EvraFen.DTOs.SendSmsByPatternModel;
using SendSmsListModel = VelraNo.Application.ExternalServices.EvraFen.DTOs.SendSmsListModel;
using SendSmsModel = VelraNo.Application.ExternalServices.EvraFen.DTOs.SendSmsModel;

namespace VelraNo.Infrastructure.ExternalServices.EvraFen;

/// <summary>
/// Keeps no state of its own; each call changes only the request object it is given.
/// </summary>
public class EvraFenFarazSmsApiService : BaseEvraFenApi, IEvraFenFarazSmsApiService, ISingletonDependency
{
    public EvraFenFarazSmsApiService(IOptions<AppConfiguration> options, IHttpService httpService) :
        base(httpService, options)
    {
    }

    public async Task<GetCreaditModel.Response> GetCreaditAsync(GetCreaditModel.Request request)
    {
        
            ArgumentNullException.ThrowIfNull(request);
            // Runs after the null check and before the post because the credentials travel inside
            // the request body; it overwrites any Username or Password the caller had set.
            FillCredential(request);
            var headers = await GetHeaders();
            var response = await HttpService.PostAsync(EsbUriBuilder("api/FarazSMS/GetCreadit"), request, headers);
            // Called before Deserialize, so the content is parsed only after the base status check
            // has run.
            CheckResponseStatusCode(response);
            var content = Deserialize<GetCreaditModel.Response>(response.Content);
        
        
        return content;
    }

    public async Task<SendSmsModel.Response> SendSmsAsync(SendSmsModel.Request request)
    {
        
            ArgumentNullException.ThrowIfNull(request);
            FillCredential(request);
            var headers = await GetHeaders();
            var response = await HttpService.PostAsync(EsbUriBuilder("api/FarazSMS/SendSms"), request, headers);
            CheckResponseStatusCode(response);
            var content = Deserialize<SendSmsModel.Response>(response.Content);
       

        return content;
    }

    public async Task<SendSmsListModel.Response> SendSmsListAsync(SendSmsListModel.Request request)
    {
       
            ArgumentNullException.ThrowIfNull(request);
            FillCredential(request);
            var headers = await GetHeaders();
            var response = await HttpService.PostAsync(EsbUriBuilder("api/FarazSMS/SendSmsList"), request, headers);
            CheckResponseStatusCode(response);
            var content = Deserialize<SendSmsListModel.Response>(response.Content);
        
        
        return content;
    }

    public async Task<SendSmsByPatternModel.Response> SendSmsByPatternAsync(SendSmsByPatternModel.Request request)
    {
       
            ArgumentNullException.ThrowIfNull(request);
            FillCredential(request);
            var headers = await GetHeaders();
            var response = await HttpService.PostAsync(EsbUriBuilder("api/FarazSMS/SendSmsByPattern"), request, headers);
            CheckResponseStatusCode(response);
            var content = Deserialize<SendSmsByPatternModel.Response>(response.Content);
        
        
        return content;
    }

    /// <summary>
    /// Throws BadRequestException when either configured credential is null, empty or whitespace,
    /// so no request goes out without both. Otherwise it copies them onto the request; for example,
    /// a blank SmsPassword stops SendSmsAsync before any headers are fetched.
    /// </summary>
    private void FillCredential(BaseFarazSmsRequest request)
    {
        if (string.IsNullOrWhiteSpace(SmsUsername) || string.IsNullOrWhiteSpace(SmsPassword))
        {
            throw new VelraNo.Application.Exceptions.BadRequestException("تنظیمات سامانه پیامکی فراز به درستی انجام نشده است");
        }

        request.Username = SmsUsername;
        request.Password = SmsPassword;
    }
}
