/*
 * Defines the Ditas operations the application calls: metric checks, insurer reimbursement, lab
 * results, provider scheduling and appointments, claim analysis and identity inquiry. Scheduling
 * and appointment calls have their own request and response types. Every other call except
 * HasMetric returns an untyped object that callers must interpret themselves.
 */
using VelraNo.Application.ExternalServices.Ditas.Dtos;

namespace VelraNo.Application.ExternalServices.Ditas;

public interface IDitasService
{
    Task<DitasHasMetricResponse> HasMetric(DitasSimpleHasMetricRequestDto request);
    Task<object> GetListInsurerReimbursement(DitasListInsurerReimbursementDto request);
    Task<object> GetInsurerReimbursement(DitasGetInsurerReimbursementDto request);
    /// <summary>
    /// The request is a plain object, so its shape is not checked at compile time. The matching
    /// call in IEPresDitasServiceApi, ListSaveLaboratoryResult, takes a typed DTO instead.
    /// </summary>
    Task<object> LISSaveLaboratoryResult(object request);
    Task<DitasGetProviderSchedulingResponse> GetProviderScheduling(DitasGetProviderSchedulingRequest request);
    Task<DitasGetNearProviderSchedulingResponse> GetNearProviderScheduling(DitasGetNearProviderSchedulingRequest request);
    Task<DitasGetProviderSchedulingByLocationResponse> GetProviderSchedulingByLocation(DitasGetProviderSchedulingByLocationRequest request);
    Task<DitasRemoveAppointmentResponse> RemoveAppointment(DitasRemoveAppointmentRequest request);
    Task<DitasSetAppointmentResponse> SetAppointment(DitasSetAppointmentRequest request);
    Task<DitasGetRemovedProviderSchedulingListResponse> GetRemovedProviderSchedulingList(DitasGetRemovedProviderSchedulingListRequest request);
    Task<DitasGetAppointmentStatusResponse> GetAppointmentStatus(DitasGetAppointmentStatusRequest request);
    Task<DitasGetAppointmentByTQIDResponse> GetAppointmentByTQID(DitasGetAppointmentByTQIDRequest request);
    Task<object> SymetricHealthInsuranceClaimAnalisys(DitasSymetricHealthInsuranceClaimAnalisysRequest request);
    Task<object> IdentityInquiry(DitasIdentityInquiryRequestDto request);
}
