/*
 * Wraps a set of remote "/api/Salamat" actions as typed async methods that all run one fixed
 * pipeline. Each method checks its request argument and serializes it with System.Text.Json. It
 * then posts the body through the inherited PostWithFallback, using the injected IHttpService and
 * the headers from GetHeaders, and passes the RestResponse to CheckResponseStatusCode. Finally it
 * parses the body with Newtonsoft.Json into a BaseEPresApiResponse envelope and hands back its
 * Data. The methods share only the injected HTTP service and whatever the base class keeps, and
 * this class imposes no call order among them. PrintBill alone returns one string taken from
 * inside the envelope instead of the whole Data.
 */
using Newtonsoft.Json;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;
using VelraNo.Application.Helpers;
using VelraNo.Shared.Common;
using RestSharp;
using System.Text.Json;
using JsonSerializer = System.Text.Json.JsonSerializer;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;

namespace VelraNo.Infrastructure.ExternalServices.EPresServiceApi;

/// <summary>
/// Most constructor arguments go straight to BaseEpresApiService; only the HTTP service is kept
/// here. Requests and responses pass through two different JSON libraries. Request DTOs therefore
/// follow System.Text.Json rules and response types follow Newtonsoft rules, and a rename attribute
/// on a type only takes effect if it belongs to the library that handles that direction.
/// </summary>
public class EPresSalamtServiceApi(IHttpService httpService, ICacheService cacheService
    , IHttpContextAccessor ctx, IOptions<AppConfiguration> options, IJwtService jwtService) : BaseEpresApiService(cacheService, ctx, jwtService, options), IEPresSalamtServiceApi, ISingletonDependency
{

    #region fields

    /// <summary>
    /// Captured from the primary-constructor parameter and handed to PostWithFallback on every
    /// call; no method here sends a request through it directly.
    /// </summary>
    private readonly IHttpService _httpService = httpService;

    #endregion

    #region privateService

    /// <summary>
    /// The path is relative, with no scheme or host, so the absolute address must be supplied
    /// further down the HTTP call chain. Each action method appends "/ActionName" to it, giving for
    /// example "/api/Salamat/CreateCPartySession".
    /// </summary>
    public string GetBaseUrl()
    {
        return $"/api/Salamat";
    }


    #endregion

    public async Task<SalamatApiResponse<SalamatCreateCPartySessionResponse>> CreateCPartySession(SalamatCreateCPartySessionDto request)
    {

        // The argument check comes first, ahead of serialization and the network call.
        Ensure.ArgumentNotNull(request, nameof(request));

        // Both Newtonsoft.Json and System.Text.Json define a JsonSerializer, so the alias at the
        // top picks System.Text.Json here. With default options, property names are written
        // exactly as declared in the DTO and are not camel-cased.
        var body = JsonSerializer.Serialize(request);
        // The base path is read through the IEPresSalamtServiceApi view of this object rather than
        // by a direct call. If that resolves to GetBaseUrl above, the URL is
        // "/api/Salamat/CreateCPartySession". GetHeaders is called on every request, so headers
        // are built per call rather than kept in a field.
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CreateCPartySession", body, GetHeaders());
        // This runs before the body is parsed, so whatever the base check does with a non-success
        // status happens before any deserialization.
        CheckResponseStatusCode(response);

        // The reply is read as an envelope whose Data holds a SalamatApiResponse; Newtonsoft
        // matches JSON property names to members case-insensitively by default. A null Content
        // makes DeserializeObject throw ArgumentNullException.
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCreateCPartySessionResponse>>>(response.Content);
        // The ! only silences the nullable warning. A body that deserializes to null, such as the
        // JSON literal null, makes this line throw NullReferenceException, while a null Data is
        // returned unchecked.
        return result!.Data;
    }


    /// <summary>
    /// Same pipeline, posted to the SendCPartyOtp action. The whole SalamatApiResponse wrapper is
    /// returned, so the caller reads the remote outcome from its fields.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCpartyOtpResponse>> SendCPartyOtp(SalamatSendOtpDto request)
    {

        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/SendCPartyOtp", body, GetHeaders());
        CheckResponseStatusCode(response);


        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCpartyOtpResponse>>>(response.Content);
        return result!.Data;
    }


    /// <summary>
    /// The body is SalamatCreateCitizenTokenDto serialized as-is, and the URL segment is
    /// CreateCitizenSession. The segment comes from the string literal, not from the DTO or method
    /// name.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCreateCitizenSessionResponse>> CreateCitizenSession(SalamatCreateCitizenTokenDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CreateCitizenSession", body, GetHeaders());


        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCreateCitizenSessionResponse>>>(response.Content);
        return result!.Data;
    }


    /// <summary>
    /// The result type here is also used by CreateReferenceSamadCode, so a change to
    /// SalamatCreateSamadCodeResponse affects how both replies parse.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCreateSamadCodeResponse>> CreateSamadCode(SalamatCreateSamadCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CreateSamadCode", body, GetHeaders());


        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCreateSamadCodeResponse>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// Takes the same DTO type as GetReferenceByPrintCode and returns the same result type as
    /// CreateSamadCode; only the CreateReferenceSamadCode segment makes this call distinct.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCreateSamadCodeResponse>> CreateReferenceSamadCode(SalamatGetReferenceByPrintCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CreateReferenceSamadCode", body, GetHeaders());
        CheckResponseStatusCode(response);


        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCreateSamadCodeResponse>>>(response.Content);


        return result!.Data;
    }



    /// <summary>
    /// Data wraps a list. An empty JSON array gives an empty list, while a missing or null property
    /// leaves the list null, so callers must handle both.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetServicesResponse>>> ServiceSearchAsync(SalamatSearchServiceDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/ServiceSearch", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetServicesResponse>>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Unlike the neighbouring drug searches, the result is a single object rather than a list. If
    /// the server sends a JSON array where this object is expected, Newtonsoft throws
    /// JsonSerializationException.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatGetDrugsWithIrcResponse>> GetDrugGenericCodesWithIrc(SalamatGetDrugsWithIRCdto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetDrugGenericCodesWithIrc", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatGetDrugsWithIrcResponse>>>(response.Content);
        return result!.Data;



    }

    /// <summary>
    /// Returns a list; the pipeline is otherwise identical to the other drug lookups, posted to
    /// GetDrugWithGenericCode.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetDrugWithGenericResponse>>> GetDrugWithGenericCode(SalamatGetDrugWithGenericDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetDrugWithGenericCode", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetDrugWithGenericResponse>>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// The method name ends in Async while the URL segment is QuickSearchDrugWithIrc. The request
    /// goes to the literal in the URL, so renaming the method does not change the endpoint.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatQuickSearchDrugeWithIrcResponse>>> QuickSearchDrugWithIrcAsync(SalamatQuickSearchDrugWithIrcDto request)
    {
        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/QuickSearchDrugWithIrc", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatQuickSearchDrugeWithIrcResponse>>>>(response.Content);
        return result!.Data;
    }


    /// <summary>
    /// List result, posted to QuickSearchDrugWithGeneric; the envelope is unwrapped exactly as in
    /// the other searches.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatQuickSearchDrugWithGenericResponse>>> QuickSearchDrugWithGeneric(SalamatQuickSearchDrugWithGenericDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/QuickSearchDrugWithGeneric", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatQuickSearchDrugWithGenericResponse>>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// List result from GenericSearchDrugs; the element type, SalamatGetGenricDrugsResponse, must
    /// match the JSON items this action returns.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetGenricDrugsResponse>>> GenericSearchDrugs(SalamatGenericSearchDrugsDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GenericSearchDrugs", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetGenricDrugsResponse>>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// List result from GetCoFamilyDrugs, parsed into SalamatSearchCoFamilyDrugsResponse items.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatSearchCoFamilyDrugsResponse>>> GetCoFamilyDrugs(SalamatSearchCoFamilyDrugsDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetCoFamilyDrugs", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatSearchCoFamilyDrugsResponse>>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// List result from GetDeliveredSamadCodes; an absent list comes back as null, not as an empty
    /// list.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetDeliveredSamadResponse>>> GetDeliveredSamadCodes(SalamatGetDeliveredSamadCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetDeliveredSamadCodes", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetDeliveredSamadResponse>>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// Single-object result from CheckOrder, returned inside the SalamatApiResponse wrapper without
    /// inspection.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCheckOrderResponse>> CheckOrder(SalamatCheckOrderDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CheckOrder", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCheckOrderResponse>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// The request type SalamatCheckDeliveredOrder has no Dto suffix, but it is serialized the same
    /// way as the others, with property names as declared.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCheckDeliverInfoResponse>> CheckDeliverOrder(SalamatCheckDeliveredOrder request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CheckDeliverOrder", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCheckDeliverInfoResponse>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// Posts to SavePrescription and returns the wrapper; this class keeps nothing from the reply
    /// between calls.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatSavePrescriptionResponse>> SavePrescription(SalamatSavePrescriptionDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/SavePrescription", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatSavePrescriptionResponse>>>(response.Content);
        return result!.Data;
    }



    /// <summary>
    /// Same shape as SavePrescription but with its own DTO and result type and the
    /// UpdatePrescription segment.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatUpdatePrescriptionResponse>> UpdatePrescription(SalamatUpdatePrescriptionDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/UpdatePrescription", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatUpdatePrescriptionResponse>>>(response.Content);


        return result!.Data;

    }



    /// <summary>
    /// The payload type is object, so Newtonsoft fills Data's inner value with a JObject, JArray or
    /// primitive depending on the JSON sent, or null. Callers get an untyped token rather than a
    /// model.
    /// </summary>
    public async Task<SalamatApiResponse<object>> DeletePrescription(SalamatDeletePrescriptionDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/DeletePrescription", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<object>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Single-object result looked up through the GetPrescriptionBySamadCode action.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatGetPrescriptionBySamadCodeResponse>> GetPrescriptionBySamadCode(SalamatGetPrescriptionBySamadCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetPrescriptionBySamadCode", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatGetPrescriptionBySamadCodeResponse>>>(response.Content);
        return result!.Data;


    }



    /// <summary>
    /// Its request type, SalamatGetPrescriptionByPrintCodeDto, is also the body type of
    /// CheckVisitPrice, so changing that DTO alters both requests.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatGetPrescriptionByPrintCodeResponse>> GetPrescriptionByPrintCode(SalamatGetPrescriptionByPrintCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetPrescriptionByPrintCode", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatGetPrescriptionByPrintCodeResponse>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Single-object result from GetDeliveredPrescription, returned without checks.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatGetDeliveredPrescriptionResponse>> GetDeliveredPrescription(SalamatGetDeliveredPrescriptionDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetDeliveredPrescription", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatGetDeliveredPrescriptionResponse>>>(response.Content);

        return result!.Data;

    }



    /// <summary>
    /// List result, using the same DTO type that CreateReferenceSamadCode sends.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetReferenceByPrintCodeResponse>>> GetReferenceByPrintCode(SalamatGetReferenceByPrintCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetReferenceByPrintCode", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetReferenceByPrintCodeResponse>>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Its result type, SalamatPrintOrderResponse, is reused by PrintBill and PrintDeliverService,
    /// so all three replies must fit that shape.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatPrintOrderResponse>> PrintOrder(SalamatPrintOrderDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/PrintOrder", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatPrintOrderResponse>>>(response.Content);
        return result!.Data;

    }

    /// <summary>
    /// Unlike the other methods, this returns a bare string rather than the wrapper.
    /// </summary>
    public async Task<string?> PrintBill(SalamatPrintBillDto request)
    {

        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/PrintBill", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatPrintOrderResponse>>>(response.Content);
        // The reply is read in the PrintOrder envelope shape and only Info.print is returned. A
        // null Data or Info throws NullReferenceException here, while a null print is passed back
        // as null, which matches the string? return type.
        return result!.Data.Info.print;


    }



    /// <summary>
    /// List result from GetSamadOrderedList, parsed into SalamatGetOrderedSamadListResponse items.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetOrderedSamadListResponse>>> GetSamadOrderedList(SalamatGetSamadOrderedListdto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetSamadOrderedList", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetOrderedSamadListResponse>>>>(response.Content);
        return result!.Data;


    }



    /// <summary>
    /// Returns the full SalamatPrintOrderResponse wrapper from PrintDeliverService, where PrintBill
    /// extracts a single field from the same shape.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatPrintOrderResponse>> PrintDeliverService(SalamatServicePrintDeliverDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/PrintDeliverService", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatPrintOrderResponse>>>(response.Content);
        return result!.Data;


    }



    /// <summary>
    /// List result from GetDoctorBills; an empty array and a missing list come back differently, as
    /// an empty list and as null.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatGetDoctorBillsResponse>>> GetDoctorBills(SalamatGetDoctorBillsDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/GetDoctorBills", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatGetDoctorBillsResponse>>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// As with DeletePrescription, the object payload arrives as a Newtonsoft token or null rather
    /// than a typed model.
    /// </summary>
    public async Task<SalamatApiResponse<object>> DeliverPrescription(SalamatDeliverPrescribeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/DeliverPrescription", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<object>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Shares its DTO and response type with DeleteFamilyPhysician. In this code the two calls
    /// differ only in the URL segment, so the action chosen depends on that segment alone.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatAddPhysicianResponse>> SaveFamilyPhysician(SalamatAddFamilyPhysicianDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/SaveFamilyPhysician", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatAddPhysicianResponse>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Same request and response types as SaveFamilyPhysician, posted to DeleteFamilyPhysician
    /// instead.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatAddPhysicianResponse>> DeleteFamilyPhysician(SalamatAddFamilyPhysicianDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/DeleteFamilyPhysician", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatAddPhysicianResponse>>>(response.Content);
        return result!.Data;


    }



    /// <summary>
    /// Single-object result from ChangeCitizenCellPhone, returned inside the wrapper.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatChangeCellPhoneResponse>> ChangeCitizenCellPhone(SalamatChangeCitizenCellPhoneDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/ChangeCitizenCellPhone", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatChangeCellPhoneResponse>>>(response.Content);
        return result!.Data;



    }



    /// <summary>
    /// Posts to CheckBill with SalamatBillCheckSendDto and parses into
    /// SalamatBillCheckSendResponse.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatBillCheckSendResponse>> CheckBill(SalamatBillCheckSendDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CheckBill", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatBillCheckSendResponse>>>(response.Content);
        return result!.Data;


    }



    /// <summary>
    /// List result from FetchBillInfo. The serialization step below behaves the same as in every
    /// other method despite its spacing.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatFetchBillInfoResponse>>> FetchBillInfo(SalamatFetchBillInfoDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body =JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/FetchBillInfo", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatFetchBillInfoResponse>>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Single-object result from CreateReceptionSession, returned without inspection.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCreateReceptionSessionResponse>> CreateReceptionSession(SalamatCreateReceptionSessionDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CreateReceptionSession", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCreateReceptionSessionResponse>>>(response.Content);
        return result!.Data;


    }



    /// <summary>
    /// Same pipeline, with SalamatSubscriptionReviewDto as the body and the matching response type
    /// as the payload.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatSubscriptionReviewResponse>> SubscriptionReview(SalamatSubscriptionReviewDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/SubscriptionReview", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatSubscriptionReviewResponse>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// ReferralList and CenterReferralListBySiamdCode deserialize into differently named response
    /// types. Each type must match the JSON of its own action, so the two cannot be swapped.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatGetReferraListResponse>> ReferralList(SalamatGetReferralListDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/ReferralList", body, GetHeaders());


        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatGetReferraListResponse>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// The URL segment CenterReferralListBySiamdCode is used exactly as written, and the result is
    /// parsed as SalamatGetReferralListResponse.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatGetReferralListResponse>> CenterReferralListBySiamdCode(SalamatGetCenterReferralListDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));

        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CenterReferralListBySiamdCode", body, GetHeaders());


        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatGetReferralListResponse>>>(response.Content);
        return result!.Data;

    }




    /// <summary>
    /// List result from FetchReferralDetail; as in the other list calls, a missing list stays null.
    /// </summary>
    public async Task<SalamatApiResponse<List<SalamatFetchReferralDetailResponse>>> FetchReferralDetail(SalamatFetchReferralDetailDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));


        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/FetchReferralDetail", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<List<SalamatFetchReferralDetailResponse>>>>(response.Content);
        return result!.Data;

    }



    /// <summary>
    /// Reuses SalamatGetPrescriptionByPrintCodeDto as its body but posts to CheckVisitPrice and
    /// parses into SalamatCheckVisitPriceResponse.
    /// </summary>
    public async Task<SalamatApiResponse<SalamatCheckVisitPriceResponse>> CheckVisitPrice(SalamatGetPrescriptionByPrintCodeDto request)
    {


        Ensure.ArgumentNotNull(request, nameof(request));
        var body = JsonSerializer.Serialize(request);
        RestResponse response = await PostWithFallback(_httpService, $"{((IEPresSalamtServiceApi)this).GetBaseUrl()}/CheckVisitPrice", body, GetHeaders());

        CheckResponseStatusCode(response);
        var result = JsonConvert.DeserializeObject<BaseEPresApiResponse<SalamatApiResponse<SalamatCheckVisitPriceResponse>>>(response.Content);
        return result!.Data;
    }
}
