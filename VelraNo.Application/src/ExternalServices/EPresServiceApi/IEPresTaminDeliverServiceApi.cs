/*
 * Declares the Tamin delivery calls for electronic prescriptions. They list paraclinic
 * prescriptions, create paraclinic, lab, physiotherapy and dialysis prescriptions and
 * physiotherapy sessions, and register diagnoses, document requests and referrals. They also
 * delete prescriptions. Every call returns TaminDeliverBaseResponse<T>, and only
 * GetParaEPrescListAsync has a typed payload; all the others use object.
 */
using VelraNo.Application.ExternalServices.Tamin.DeliveryServices;

namespace VelraNo.Application.ExternalServices.EPresServiceApi;
/// <summary>
/// سرویس تحویل دارو های تأمین اجتماعی - نسخه الکترونیک
/// </summary>
public interface IEPresTaminDeliverServiceApi
{
    /// <summary>
    /// nationalCode is non-nullable, while trackingCode may be null.
    /// </summary>
    Task<TaminDeliverBaseResponse<List<TaminDeliverGetParaEpresListDto>>> GetParaEPrescListAsync(
        string nationalCode,
        string? trackingCode);

    Task<TaminDeliverBaseResponse<object>> CreateParPrescAsync(
        TaminDeliverCreateParaClinicPresDto request);

    Task<TaminDeliverBaseResponse<object>> CreateLabPrescAsync(
        TaminDeliverCreateLabPrescDto request);

    Task<TaminDeliverBaseResponse<object>> CreatePrescWithWarningAsync(
        TaminDeliverCreatePrescWithWarningDto request);

    /// <summary>
    /// Takes the same request DTO as CreatePrescWithWarningAsync, so both calls share one input
    /// shape.
    /// </summary>
    Task<TaminDeliverBaseResponse<object>> CreateNonElEprescAsync(
        TaminDeliverCreatePrescWithWarningDto request);

    Task<TaminDeliverBaseResponse<object>> DelEprescAsync(string requestId);

    Task<TaminDeliverBaseResponse<object>> CreatePhysioPrescAsync(
        TaminDeliverCreatePhysioPrescDto request);

    Task<TaminDeliverBaseResponse<object>> CreatePhysioSessionAsync(
        TaminApplyPhysioSessionDto request);

    Task<TaminDeliverBaseResponse<object>> RegisterDiagnosisAsync(
        TaminDeliverRegisterDiagnosisRequestDto request);

    Task<TaminDeliverBaseResponse<object>> RequestParPresAsnadByIdAsync(
        TaminDeliverRequestParPrescAsnadByIDRequestDto request);

    Task<TaminDeliverBaseResponse<object>> RegisterDialPresAsync(
        TaminDeliverCreateDialRequestDto request);

    /// <summary>
    /// Deletes by an int registerId, whereas DelEprescAsync deletes by a string requestId.
    /// </summary>
    Task<TaminDeliverBaseResponse<object>> DeleteDialPresAsync(
        int registerId);

    Task<TaminDeliverBaseResponse<object>> ReferRequestAsync(
        TaminDeliverReferRequestDto request);
}
