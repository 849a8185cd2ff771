/*
 * Declares the asynchronous operations for issuing, reading, editing and deleting electronic
 * prescriptions and paraclinic prescriptions, plus referral, complaint and ICD-10 lookups. The
 * prescription operations return a TaminApiResponse wrapping a typed payload, while the referral,
 * complaint and ICD-10 operations return plain object, so callers must inspect or cast those
 * results themselves.
 */
using VelraNo.Application.ExternalServices.Tamin.TaminModels.dto;
using VelraNo.Application.ExternalServices.Tamin.TaminModels.Response;

namespace VelraNo.Application.ExternalServices.EPresServiceApi;

public interface IEPresTaminServiceApi
{
    Task<TaminApiResponse<TaminRegistrationPrescriptionResponse>> RegisterPrescription(TaminIssuingElectronicPrescriptionDto request);
    /// <summary>
    /// Paraclinic registration takes its own request type but returns the same response type as
    /// RegisterPrescription, so callers can handle both results with one code path.
    /// </summary>
    Task<TaminApiResponse<TaminRegistrationPrescriptionResponse>> RegisterParaClinic(TaminrRegisterParaClinicPrescriptionDto request);

    Task<TaminApiResponse<List<TaminGetPrescriptionDto>>> GetPrescription(GetTaminPrescriptionDto request);

    /// <summary>
    /// Takes the same request type as GetPrescription; only the element type of the returned list
    /// differs.
    /// </summary>
    Task<TaminApiResponse<List<TaminGetLaboratoryPrecriptionDto>>> GetLaboratoryPrescription(GetTaminPrescriptionDto request);

    Task<TaminApiResponse<TaminUpdatePrescriptionResponse>> UpdatePrescription(EditTaminPrescriptionDto request);
    Task<TaminApiResponse<TaminUpdatePrescriptionResponse>> UpdateParaClinicPrescription(EditTaminLaboratoryPrescriptionDto request);


    Task<TaminApiResponse<TaminDeleteResponse>> DeletePrescription(DeletePrescriptionDto request);

    Task<TaminApiResponse<TaminHasMetricResponse>> HastMetric(TaminHasMetericDto request);

    #region Referral

    /// <summary>
    /// The result is untyped, so its shape is not fixed by this interface.
    /// </summary>
    Task<object> GetServices(int serviceTyp);

    Task<object> GeNoteDetailsReferralCount(string nationalCode, string docId);

    Task<object> FindNoteReferral(string nationalCode, string docId, string trackingCode);

    Task<object> FindOtherNoteReferral(string masterId, string nationalCode);

    Task<object> GetLatestThreeDaysReferral(string nationalCode);
    Task<object> FetchReferralCartable(string docNationalCode, string patientNationalCode, string trackingCode);
    Task<object> ReferralList(string referralId);
    Task<object> GetReferralFeedbackDetail(string id, string masterParent);
    Task<object> PatientNoteDetailsReferralCount(string nationalCode);
    Task<object> ReferentialPrescDetail(string nationalCode, string docId, string trackingCode);

    #endregion

    #region Complaint

    Task<object> GetComplaintList();

    #endregion

    #region Icd10

    Task<object> GetIcd10List();

    #endregion
}
