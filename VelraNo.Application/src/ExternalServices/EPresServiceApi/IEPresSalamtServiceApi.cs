/*
 * Declares the Salamat calls made through the EPres API layer. They cover session and OTP
 * creation, Samad codes, service and drug searches, and saving, updating, deleting, looking up and
 * delivering prescriptions. They also cover printing, bills, family physicians, cell phone
 * changes, subscription review and referrals. Every call except GetBaseUrl and PrintBill wraps its
 * result in SalamatApiResponse<T>, where T is either a single response or a list. Several
 * operations share request or response types, so changing one of those DTOs affects every method
 * that uses it.
 */
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.response;

namespace VelraNo.Application.ExternalServices.EPresServiceApi;

public interface IEPresSalamtServiceApi
{
    /// <summary>
    /// Unlike the other members, this is synchronous and returns a plain string rather than a task.
    /// </summary>
    string GetBaseUrl();
    Task<SalamatApiResponse<SalamatCreateCPartySessionResponse>> CreateCPartySession(SalamatCreateCPartySessionDto request);
    Task<SalamatApiResponse<SalamatCpartyOtpResponse>> SendCPartyOtp(SalamatSendOtpDto request);
    Task<SalamatApiResponse<SalamatCreateCitizenSessionResponse>> CreateCitizenSession(SalamatCreateCitizenTokenDto request);
    Task<SalamatApiResponse<SalamatCreateSamadCodeResponse>> CreateSamadCode(SalamatCreateSamadCodeDto request);
    /// <summary>
    /// Returns the same response type as CreateSamadCode but takes
    /// SalamatGetReferenceByPrintCodeDto, the same request type that GetReferenceByPrintCode uses.
    /// </summary>
    Task<SalamatApiResponse<SalamatCreateSamadCodeResponse>> CreateReferenceSamadCode(SalamatGetReferenceByPrintCodeDto request);
    Task<SalamatApiResponse<List<SalamatGetServicesResponse>>> ServiceSearchAsync(SalamatSearchServiceDto request);
    Task<SalamatApiResponse<SalamatGetDrugsWithIrcResponse>> GetDrugGenericCodesWithIrc(SalamatGetDrugsWithIRCdto request);
    Task<SalamatApiResponse<List<SalamatGetDrugWithGenericResponse>>> GetDrugWithGenericCode(SalamatGetDrugWithGenericDto request);
    Task<SalamatApiResponse<List<SalamatQuickSearchDrugeWithIrcResponse>>> QuickSearchDrugWithIrcAsync(SalamatQuickSearchDrugWithIrcDto request);
    Task<SalamatApiResponse<List<SalamatQuickSearchDrugWithGenericResponse>>> QuickSearchDrugWithGeneric(SalamatQuickSearchDrugWithGenericDto request);
    Task<SalamatApiResponse<List<SalamatGetGenricDrugsResponse>>> GenericSearchDrugs(SalamatGenericSearchDrugsDto request);
    Task<SalamatApiResponse<List<SalamatSearchCoFamilyDrugsResponse>>> GetCoFamilyDrugs(SalamatSearchCoFamilyDrugsDto request);
    Task<SalamatApiResponse<List<SalamatGetDeliveredSamadResponse>>> GetDeliveredSamadCodes(SalamatGetDeliveredSamadCodeDto request);
    Task<SalamatApiResponse<SalamatCheckOrderResponse>> CheckOrder(SalamatCheckOrderDto request);
    Task<SalamatApiResponse<SalamatCheckDeliverInfoResponse>> CheckDeliverOrder(SalamatCheckDeliveredOrder request);
    Task<SalamatApiResponse<SalamatSavePrescriptionResponse>> SavePrescription(SalamatSavePrescriptionDto request);
    Task<SalamatApiResponse<SalamatUpdatePrescriptionResponse>> UpdatePrescription(SalamatUpdatePrescriptionDto request);
    /// <summary>
    /// The payload type is object, so only the wrapper is typed. DeliverPrescription works the same
    /// way.
    /// </summary>
    Task<SalamatApiResponse<object>> DeletePrescription(SalamatDeletePrescriptionDto request);
    Task<SalamatApiResponse<SalamatGetPrescriptionBySamadCodeResponse>> GetPrescriptionBySamadCode(SalamatGetPrescriptionBySamadCodeDto request);
    Task<SalamatApiResponse<SalamatGetPrescriptionByPrintCodeResponse>> GetPrescriptionByPrintCode(SalamatGetPrescriptionByPrintCodeDto request);
    Task<SalamatApiResponse<SalamatGetDeliveredPrescriptionResponse>> GetDeliveredPrescription(SalamatGetDeliveredPrescriptionDto request);
    Task<SalamatApiResponse<List<SalamatGetReferenceByPrintCodeResponse>>> GetReferenceByPrintCode(SalamatGetReferenceByPrintCodeDto request);
    Task<SalamatApiResponse<SalamatPrintOrderResponse>> PrintOrder(SalamatPrintOrderDto request);
    /// <summary>
    /// The result arrives as a raw string rather than inside SalamatApiResponse, so no wrapper
    /// fields are available to check.
    /// </summary>
    Task<string> PrintBill(SalamatPrintBillDto request);
    Task<SalamatApiResponse<List<SalamatGetOrderedSamadListResponse>>> GetSamadOrderedList(SalamatGetSamadOrderedListdto request);
    /// <summary>
    /// Shares SalamatPrintOrderResponse with PrintOrder, so both print calls return the same shape.
    /// </summary>
    Task<SalamatApiResponse<SalamatPrintOrderResponse>> PrintDeliverService(SalamatServicePrintDeliverDto request);
    Task<SalamatApiResponse<List<SalamatGetDoctorBillsResponse>>> GetDoctorBills(SalamatGetDoctorBillsDto request);
    Task<SalamatApiResponse<object>> DeliverPrescription(SalamatDeliverPrescribeDto request);
    /// <summary>
    /// Save and delete share one request DTO and one response type, so only the method called tells
    /// the two operations apart.
    /// </summary>
    Task<SalamatApiResponse<SalamatAddPhysicianResponse>> SaveFamilyPhysician(SalamatAddFamilyPhysicianDto request);
    Task<SalamatApiResponse<SalamatAddPhysicianResponse>> DeleteFamilyPhysician(SalamatAddFamilyPhysicianDto request);
    Task<SalamatApiResponse<SalamatChangeCellPhoneResponse>> ChangeCitizenCellPhone(SalamatChangeCitizenCellPhoneDto request);
    Task<SalamatApiResponse<SalamatBillCheckSendResponse>> CheckBill(SalamatBillCheckSendDto request);
    Task<SalamatApiResponse<List<SalamatFetchBillInfoResponse>>> FetchBillInfo(SalamatFetchBillInfoDto request);
    Task<SalamatApiResponse<SalamatCreateReceptionSessionResponse>> CreateReceptionSession(SalamatCreateReceptionSessionDto request);
    Task<SalamatApiResponse<SalamatSubscriptionReviewResponse>> SubscriptionReview(SalamatSubscriptionReviewDto request);
    /// <summary>
    /// SalamatGetReferraListResponse is a different type from the SalamatGetReferralListResponse of
    /// the next method, so the two results are not interchangeable.
    /// </summary>
    Task<SalamatApiResponse<SalamatGetReferraListResponse>> ReferralList(SalamatGetReferralListDto request);
    Task<SalamatApiResponse<SalamatGetReferralListResponse>> CenterReferralListBySiamdCode(SalamatGetCenterReferralListDto request); 
    Task<SalamatApiResponse<List<SalamatFetchReferralDetailResponse>>> FetchReferralDetail(SalamatFetchReferralDetailDto request); 
    /// <summary>
    /// Takes the same request DTO as GetPrescriptionByPrintCode.
    /// </summary>
    Task<SalamatApiResponse<SalamatCheckVisitPriceResponse>> CheckVisitPrice(SalamatGetPrescriptionByPrintCodeDto request); 
}
