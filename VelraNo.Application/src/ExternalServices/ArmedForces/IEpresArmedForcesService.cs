/*
 * Declares the asynchronous calls to an external armed-forces prescription service, grouped into
 * authentication, appointment, prescribe, service and web-service regions. Nearly every method
 * takes the Request type nested in one DTO class and returns a list of that class's nested
 * Response. Callers should therefore be ready for several entries or none rather than a single
 * object. The exceptions are a few calls that return string lists, one that returns an untyped
 * object, and the services update, which returns a single response.
 */
using VelraNo.Application.ExternalServices.ArmedForces.DTOs;
using ArmedForcedGetServicesModel = VelraNo.Application.ExternalServices.ArmedForces.DTOs.ArmedForcedGetServicesModel;

namespace VelraNo.Application.ExternalServices.ArmedForces;

public interface IEpresArmedForcesService
{
    #region Authentication

    Task<List<ArmedForcesSendOtpDto.Response>> SendOtpAsync(ArmedForcesSendOtpDto.Request request);
    Task<List<ArmedForcesVerifyOtpDto.Response>> VerifyOtpAsync(ArmedForcesVerifyOtpDto.Request request);
    /// <summary>
    /// Password login is split into this call and a separate confirm call, each with its own DTO
    /// pair.
    /// </summary>
    Task<List<ArmedForcedLoginWithPasswordDto.Response>> LoginWithPasswordAsync(ArmedForcedLoginWithPasswordDto.Request request);
    Task<List<ArmedForcedLoginWithPasswordConfirmDto.Response>> LoginWithPasswordConfirmAsync(ArmedForcedLoginWithPasswordConfirmDto.Request request);
    Task<List<ArmedForcesGetCaptchaDto.Response>> GetCaptchaAsync(ArmedForcesGetCaptchaDto.Request request);
    Task<List<ArmedForcesGetTokenByUsernameDto.Response>> GetTokenByUsernameAsync(ArmedForcesGetTokenByUsernameDto.Request request);
    /// <summary>
    /// Takes the captcha-verification DTO rather than ArmedForcesEligibleDto, so it is not
    /// interchangeable with CheckEligibleAsync.
    /// </summary>
    Task<List<ArmedForcesVerifyCaptchaDto.Response>> EligibleCheckAsync(ArmedForcesVerifyCaptchaDto.Request request);
    /// <summary>
    /// Shares its request type with CheckEligibleAsync and CheckEligibleByGetCaptchaAsync but
    /// returns a plain object, so callers must inspect or cast the result themselves.
    /// </summary>
    Task<object> CheckEligibleDynamicAsync(ArmedForcesEligibleDto.Request request);
    Task<List<ArmedForcesEligibleDto.Response>> CheckEligibleAsync(ArmedForcesEligibleDto.Request request);
    /// <summary>
    /// Uses the same request as CheckEligibleAsync but returns the ResponseSecondByError shape, so
    /// the two results cannot be handled by the same code.
    /// </summary>
    Task<List<ArmedForcesEligibleDto.ResponseSecondByError>> CheckEligibleByGetCaptchaAsync(ArmedForcesEligibleDto.Request request);

    #endregion

    #region Appointment

    Task<List<ArmedForcesCenterDoctorListDto.Response>> GetCenterDoctorListAsync(ArmedForcesCenterDoctorListDto.Request request);
    Task<List<ArmedForcesCreateAppointmentDto.Response>> CreateAppointmentAsync(ArmedForcesCreateAppointmentDto.Request request);
    Task<List<ArmedForcesGetAppointmentListDto.Response>> GetAppointmentsListAsync(ArmedForcesGetAppointmentListDto.Request request);
    /// <summary>
    /// Returns strings rather than a typed response, as PrintPresentationAsync and
    /// PrintPrescribeAsync also do.
    /// </summary>
    Task<List<string>> DeleteAppointmentsListAsync(ArmedForcesDeleteAppointmentDto.Request request);

    #endregion

    #region Prescribe

    Task<List<ArmedForcesRegisterPrescriptionDto.Response>> RegisterPrescriptionAsync(ArmedForcesRegisterPrescriptionDto.Request request);
    Task<List<ArmedForcesGetHistoryPresentationDto.Response>> GetHistoryPresentationAsync(ArmedForcesGetHistoryPresentationDto.Request request);
    Task<List<ArmedForcesGetSubHistoryPresentationDto.Response>> GetSubHistoryPresentationAsync(ArmedForcesGetSubHistoryPresentationDto.Request request);
    Task<List<string>> PrintPresentationAsync(ArmedForcesPrintPresentationDto.Request request);
    /// <summary>
    /// The paper and non-paper initial registrations are separate methods with separate request
    /// types, so one request cannot be sent to the other method.
    /// </summary>
    Task<List<ArmedForcesRegisterInitialPaperPrescriptionDto.Response>> RegisterInitialPaperPrescriptionAsync(ArmedForcesRegisterInitialPaperPrescriptionDto.Request request);
    Task<List<ArmedForcesEditPrescriptionDto.Response>> EditPrescriptionAsync(ArmedForcesEditPrescriptionDto.Request request);
    Task<List<string>> PrintPrescribeAsync(ArmedForcesPrintPrescribeDto.Request request);
    Task<List<ArmedForcesPrescribeHistoryDto.Response>> GetPrescribeHistoryAsync(ArmedForcesPrescribeHistoryDto.Request request);
    Task<List<ArmedForcesGetSubHistoryDto.Response>> GetSubHistoryAsync(ArmedForcesGetSubHistoryDto.Request request);
    Task<List<ArmedForcesDoctorMedicalHistoryDto.Response>> GetDoctorMedicalHistoryAsync(ArmedForcesDoctorMedicalHistoryDto.Request request);

    /// <summary>
    /// Medical history is queried through three distinct DTO pairs, so each request must be built
    /// with its own type.
    /// </summary>
    Task<List<ArmedForcesOtherDoctorMedicalHistoryDto.Response>> GetOtherDoctorMedicalHistoryAsync(
        ArmedForcesOtherDoctorMedicalHistoryDto.Request request);
    Task<List<ArmedForceMedicalHistoryDoctorDetailDto.Response>> GetMedicalHistoryDoctorDetailAsync(
        ArmedForceMedicalHistoryDoctorDetailDto.Request request);
    Task<List<ArmedForcesTechnicalManagerListDto.Response>> GetTechnicalManagerListAsync(ArmedForcesTechnicalManagerListDto.Request request);
    Task<List<ArmedForcesGetSpecialityListByNameDto.Response>> GetSpecialityListByNameAsync(ArmedForcesGetSpecialityListByNameDto.Request request);
    Task<List<ArmedForcesInquiryDoctorDto.Response>> InquiryDoctorAsync(ArmedForcesInquiryDoctorDto.Request request);
    Task<List<ArmedForcesGetPrescribeItemsListDto.Response>> GetPrescribeItemsListAsync(ArmedForcesGetPrescribeItemsListDto.Request request);
    Task<List<ArmedForcesRegisterInitialPrescriptionDto.Response>> RegisterInitialPrescriptionAsync(ArmedForcesRegisterInitialPrescriptionDto.Request request);

    Task<List<ArmedForcesConfirmPrescriptionPresentationDto.Response>> ConfirmPrescriptionPresentationAsync(
        ArmedForcesConfirmPrescriptionPresentationDto.Request request);
    Task<List<ArmedForcesEligibleHidDto.Response>> GetEligibleHidAsync(
        ArmedForcesEligibleHidDto.Request request);
    Task<List<ArmedForcesServiceListByTypeDto.Response>> GetAllServiceListByTypeAsync(
        ArmedForcesServiceListByTypeDto.Request request);
    Task<List<ArmedForcesGetServiceByTypeAndCodeDto.Response>> GetServiceByTypeAndCodeAsync(
        ArmedForcesGetServiceByTypeAndCodeDto.Request request);
    Task<List<ArmedForcesGetAllConsumptionListByShapeDto.Response>> GetAllConsumptionListByShapeAsync(ArmedForcesGetAllConsumptionListByShapeDto.Request request);
    Task<List<ArmedForcesGetAllConsumptionInstructionListByShapeDto.Response>> GetAllConsumptionInstructionListByShapeAsync(ArmedForcesGetAllConsumptionInstructionListByShapeDto.Request request);
    Task<List<ArmedForcesGetAllUnPrescribedServiceListByTypeDto.Response>> GetAllUnPrescribedServiceListByTypeAsync(ArmedForcesGetAllUnPrescribedServiceListByTypeDto.Request request);
    Task<List<ArmedForcesGetPrescriptionHaveDocumentFileDto.Response>> GetPrescriptionHaveDocumentAsync(ArmedForcesGetPrescriptionHaveDocumentFileDto.Request request);
    Task<List<ArmedForcesUploadMultipleDto.Response>> UploadMultipleAsync(ArmedForcesUploadMultipleDto.Request request);
    /// <summary>
    /// Shares its name with the method above and differs only in its request type, so overload
    /// resolution picks the call from the argument's static type.
    /// </summary>
    Task<List<ArmedForcesDeleteUploadedDocumentFileDto.Response>> GetPrescriptionHaveDocumentAsync(ArmedForcesDeleteUploadedDocumentFileDto.Request request);
    Task<List<ArmedForcesDeleteAuthenticityDto.Response>> DeleteAuthenticityAsync(ArmedForcesDeleteAuthenticityDto.Request request);
    Task<List<ArmedForcesFetchPrescriptionDto.Response>> FetchPrescriptionAsync(ArmedForcesFetchPrescriptionDto.Request request);

    #endregion

    #region Service

    /// <summary>
    /// خدمات نظام پیشنهادی ارتش
    /// برای بهنگامسازی
    /// </summary>
    Task<ArmedForcedGetServicesModel.Response> UpdateArmedForcesServices();

    #endregion

    #region Web Service

    /// <summary>
    /// Uses the ArmedForced prefix, like the password-login DTOs, while its neighbours use
    /// ArmedForces; the two spellings are distinct type names.
    /// </summary>
    Task<List<ArmedForcedConvertByTerminologyDto.Response>> ConvertByTerminologyAsync(ArmedForcedConvertByTerminologyDto.Request request);
    Task<List<ArmedForcesInquiryPrescriptionDto.Response>> InquiryPrescriptionAsync(ArmedForcesInquiryPrescriptionDto.Request request);

    #endregion
}
