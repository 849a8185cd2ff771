/*
 * Declares the insurance service contract as thirty-three asynchronous operations, each taking the
 * Request type nested in its own model class. Every method returns Task<object>, so the interface
 * fixes no result shape, and callers must cast, inspect or serialize what comes back. Adding an
 * operation means adding a matching model with a nested Request type. Changing a result to a typed
 * response would break the signature for all implementations.
 */
namespace VelraNo.Application.ExternalServices.EvraFen;

public interface IEvraFenInsuranceApiService
{
    /// <summary>
    /// The first three operations create records: an admin for a medical center, a medical
    /// certificate for a user, and a user with a dependent request.
    /// </summary>
    Task<object> CreateAdminForMedicalCenterAsync(DTOs.CreateAdminForMedicalCenterModel.Request request);
    Task<object> CreateMedicalCertificateForUserAsync(DTOs.CreateMedicalCertificateForUserModel.Request request);
    Task<object> CreateUserAndDependentRequestAsync(DTOs.CreateUserAndDependentRequestModel.Request request);
    /// <summary>
    /// This is the only delete operation in the contract; it takes its model exactly as named.
    /// </summary>
    Task<object> DeletemedicalCertificateAsync(DTOs.DeletemedicalCertificateModel.Request request);
    /// <summary>
    /// This is the only edit operation here; it targets a user's temporary documents.
    /// </summary>
    Task<object> EditTemporaryDocumentsForUserAsync(DTOs.EditTemporaryDocumentsForUserModel.Request request);
    /// <summary>
    /// From here to the last method, most members are queries keyed by their own request model,
    /// with no shared filter type.
    /// </summary>
    Task<object> GetDcAndDtForMedicalCenterAsync(DTOs.GetDcAndDtForMedicalCenterModel.Request request);
    Task<object> GetDetailDocumentsForUserAsync(DTOs.GetDetailDocumentsForUserModel.Request request);
    Task<object> GetDetailUserAsync(DTOs.GetDetailUserModel.Request request);
    Task<object> GetDisplayTheListOfRelatedMedicalCentersAsEvidenceAsync(DTOs.GetDisplayTheListOfRelatedMedicalCentersAsEvidenceModel.Request request);
    Task<object> GetDocumentsAsync(DTOs.GetDocumentsModel.Request request);
    Task<object> GetDocumentsDetailsForAdminAsync(DTOs.GetDocumentsDetailsForAdminModel.Request request);
    Task<object> GetDocumentTitleAsync(DTOs.GetDocumentTitleModel.Request request);
    Task<object> GetDocumentTypeCoverageAsync(DTOs.GetDocumentTypeCoverageModel.Request request);
    Task<object> GetInformationDocumentTitlesAsync(DTOs.GetInformationDocumentTitleModel.Request request);
    /// <summary>
    /// These five list queries are split by audience: general, temporary for medical admin,
    /// representatives, user, and temporary for user. Each has a separate request model, so they
    /// cannot share parameters.
    /// </summary>
    Task<object> GetListMedicalCertificateAsync(DTOs.GetListMedicalCertificateModel.Request request);
    Task<object> GetListMedicalCertificateTemporaryForMedicalAdminAsync(DTOs.GetListMedicalCertificateTemporaryForMedicalAdminModel.Request request);
    Task<object> GetListMedicalCertificateForRepresentativesAsync(DTOs.GetListMedicalCertificateForRepresentativesModel.Request request);
    Task<object> GetListMedicalCertificateForUserAsync(DTOs.GetListMedicalCertificateForUserModel.Request request);
    Task<object> GetListMedicalCertificateTemporaryForUserAsync(DTOs.GetListMedicalCertificateTemporaryForUserModel.Request request);
    Task<object> GetListRequestAdditionalInsuranceForUserAsync(DTOs.GetListRequestAdditionalInsuranceForUserModel.Request request);
    Task<object> GetMedicalCentersAsync(DTOs.GetMedicalCentersModel.Request request);
    Task<object> GetMedicalCentersToothAsync(DTOs.GetMedicalCentersToothModel.Request request);
    /// <summary>
    /// These two national-code queries differ only by audience, an admin of a medical center or an
    /// interface check, and each has its own request model.
    /// </summary>
    Task<object> GetNationalCodeToForAdminMedicalCenterAsync(DTOs.GetNationalCodeToForAdminMedicalCenterModel.Request request);
    Task<object> GetNationalCodeToForCheckInterFaceAsync(DTOs.GetNationalCodeToForCheckInterFaceModel.Request request);
    Task<object> GetObligatio0nsOfCentersAsync(DTOs.GetObligatio0nsOfCentersModel.Request request);
    /// <summary>
    /// This and GetTheRemainingAmountOfAllDocumentsAsync both query remaining amounts, one for a
    /// certificate ceiling and one across all documents.
    /// </summary>
    Task<object> GetRemainingAmountOfTheCertificateCeilingAsync(DTOs.GetRemainingAmountOfTheCertificateCeilingModel.Request request);
    Task<object> GetRepresentativesListAsync(DTOs.GetRepresentativesListModel.Request request);
    Task<object> GetRequestAdditionalInsuranceAsync(DTOs.GetRequestAdditionalInsuranceModel.Request request);
    Task<object> GetStatusMedicalCertificateForUserAsync(DTOs.GetStatusMedicalCertificateForUserModel.Request request);
    Task<object> GetTemporaryDocumentsForUserAsync(DTOs.GetTemporaryDocumentsForUserModel.Request request);
    Task<object> GetTheRemainingAmountOfAllDocumentsAsync(DTOs.GetTheRemainingAmountOfAllDocumentsModel.Request request);
    Task<object> GetTypeDocumentAndCoverageAsync(DTOs.GetTypeDocumentAndCoverageModel.Request request);
    /// <summary>
    /// This is the one cancellation operation; like the rest, it returns an untyped result.
    /// </summary>
    Task<object> RequestCancelInsuranceAsync(DTOs.RequestCancelInsuranceModel.Request request);
}
