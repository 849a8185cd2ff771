/*
 * Declares the Ditas operations as the EPres service API exposes them: metric checks, identity
 * inquiry, insurer reimbursement, lab result saving, provider scheduling and appointments, claim
 * analysis and live admission. It matches IDitasService with two differences. The lab result call
 * is ListSaveLaboratoryResult with a typed DitasListSaveLaboratoryResultRequestDto, and
 * HisLiveAdmission appears only here.
 */
using VelraNo.Application.ExternalServices.Ditas.Dtos;

namespace VelraNo.Application.ExternalServices.EPresServiceApi;

public interface IEPresDitasServiceApi
{
    Task<DitasHasMetricResponse> HasMetric(DitasSimpleHasMetricRequestDto request);
    /// <summary>
    /// Public is already the default accessibility for interface members, so this member behaves
    /// like the others.
    /// </summary>
    public Task<object> IdentityInquiry(DitasIdentityInquiryRequestDto request);
    Task<object> GetListInsurerReimbursement(DitasListInsurerReimbursementDto request);
    Task<object> GetInsurerReimbursement(DitasGetInsurerReimbursementDto request);
    Task<object> ListSaveLaboratoryResult(DitasListSaveLaboratoryResultRequestDto request);
    Task<DitasGetProviderSchedulingResponse> GetProviderScheduling(DitasGetProviderSchedulingRequest request);
    Task<DitasGetNearProviderSchedulingResponse> GetNearProviderScheduling(DitasGetNearProviderSchedulingRequest request);
    Task<DitasGetProviderSchedulingByLocationResponse> GetProviderSchedulingByLocation(DitasGetProviderSchedulingByLocationRequest request);
    Task<DitasRemoveAppointmentResponse> RemoveAppointment(DitasRemoveAppointmentRequest request);
    Task<DitasSetAppointmentResponse> SetAppointment(DitasSetAppointmentRequest request);
    Task<DitasGetRemovedProviderSchedulingListResponse> GetRemovedProviderSchedulingList(DitasGetRemovedProviderSchedulingListRequest request);
    Task<DitasGetAppointmentStatusResponse> GetAppointmentStatus(DitasGetAppointmentStatusRequest request);
    Task<DitasGetAppointmentByTQIDResponse>GetAppointmentByTQID(DitasGetAppointmentByTQIDRequest request);
    Task<object> SymetricHealthInsuranceClaimAnalisys(DitasSymetricHealthInsuranceClaimAnalisysRequest request);
    /// <summary>
    /// Like the reimbursement, lab result, claim analysis and identity inquiry calls, this returns
    /// an untyped object.
    /// </summary>
    Task<object> HisLiveAdmission(DitasHisLiveAdmissionRequestDto request);
}
