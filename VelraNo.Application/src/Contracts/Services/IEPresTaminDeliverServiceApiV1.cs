/*
 * Contract for Tamin deliver calls, in which every method is async and returns
 * TaminDeliverBaseResponseV1<object>. The payload type is not fixed here, so callers must inspect
 * or convert it themselves. The three parameterless calls fetch acceptable types, the list and
 * detail calls take string codes, and the create calls take request DTOs.
 */
using VelraNo.Application.ExternalServices.Tamin.DeliveryServices;

namespace VelraNo.Application.Contracts.Services;

public interface IEPresTaminDeliverServiceApiV1
{
    Task<TaminDeliverBaseResponseV1<object>> GetAcceptableParTypesAsync();
    Task<TaminDeliverBaseResponseV1<object>> GetAcceptableServiceTypesAsync();
    Task<TaminDeliverBaseResponseV1<object>> GetAcceptableParaServicesAsync();
    Task<TaminDeliverBaseResponseV1<object>> GetParaEPrescListAsync(
        string nationalCode, 
        string trackingCode);
    Task<TaminDeliverBaseResponseV1<object>> GetParaEPrescDetailAsync(
        string requestId, 
        string parTypeCode);
    /// <summary>
    /// CreateParPrescAsync and CreateLabPrescAsync take the same DTO type, so the method chosen,
    /// not the request shape, separates the two.
    /// </summary>
    Task<TaminDeliverBaseResponseV1<object>> CreateParPrescAsync(TaminDeliverCreateParaClinicPresDtoV1 request);
    Task<TaminDeliverBaseResponseV1<object>> CreateLabPrescAsync(TaminDeliverCreateParaClinicPresDtoV1 request);
    Task<TaminDeliverBaseResponseV1<object>> CreatePrescWithWarningAsync(TaminDeliverCreatePrescWithWarningDto request);
    Task<TaminDeliverBaseResponseV1<object>> CreateNonElEprescAsync(TaminDeliverCreateNoneElEprescDto request);
    Task<TaminDeliverBaseResponseV1<object>> DelEprescAsync(string requestId);
    Task<TaminDeliverBaseResponseV1<object>> CreatePhysioPrescAsync(TaminDeliverCreatePhysioPrescDto request);
    Task<TaminDeliverBaseResponseV1<object>> CreatePhysioSessionAsync(TaminApplyPhysioSessionDto request);
}
