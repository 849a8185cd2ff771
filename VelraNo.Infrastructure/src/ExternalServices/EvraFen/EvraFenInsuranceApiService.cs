/*
 * Forwards each insurance operation to a remote endpoint by POSTing the caller's request object
 * through the injected HTTP service, then returns the response body deserialized as an untyped
 * object. Every method runs the same four steps in the same order: get headers, build the address
 * from a relative route with EsbUriBuilder, check the response status, then deserialize the
 * content. The class declares no fields, so each call depends only on its argument and on what the
 * base class provides. Most routes sit under api/InsurancePersonnel, but the user-detail and
 * remaining-amount calls use api/PersonnelInsurance.
 */
using Microsoft.Extensions.Options;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Contracts.Services.Common;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.ExternalServices.EvraFen.DTOs;
using VelraNo.Shared.Common;
using RestSharp;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace VelraNo.Infrastructure.ExternalServices.EvraFen
{
    /// <summary>
    /// Implements the EvraFen insurance contract and the ISingletonDependency marker. No fields are
    /// declared here, and each method keeps its headers and response in locals, so separate calls
    /// share no state through this class.
    /// </summary>
    public class EvraFenInsuranceApiService : BaseEvraFenApi, IEvraFenInsuranceApiService, ISingletonDependency
    {
        /// <summary>
        /// Takes options first and the HTTP service second, but hands them to the base constructor
        /// in the opposite order. The body is empty because HttpService, used by every method
        /// below, comes from the base class.
        /// </summary>
        public EvraFenInsuranceApiService(IOptions<AppConfiguration> options, IHttpService httpService)
            : base(httpService, options)
        {
           

        }

        /// <summary>
        /// Posts a request to create an admin for a medical center. The steps below are the pattern
        /// that every other method in this class copies.
        /// </summary>
        public async Task<object> CreateAdminForMedicalCenterAsync(CreateAdminForMedicalCenterModel.Request request)
        {
            // Headers are requested anew on each call instead of being kept in this class, so
            // every request carries whatever GetHeaders returns at that moment.
            Dictionary<string, string> headers = await GetHeaders();
            // EsbUriBuilder turns the relative route into the address to post to, and the request
            // model goes straight to PostAsync as the body. The route is a plain string, so a
            // mistyped segment shows up only at run time.
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/CreateAdminForMedicalCenter"), request, headers);
            // The check comes before the content is read, so whatever CheckResponseStatusCode does
            // with a failed status happens before any attempt to parse the body.
            CheckResponseStatusCode(response);
            // Deserializing to object returns the body without a fixed type, so callers must
            // inspect or convert the result themselves.
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Posts a new medical certificate for a user. It shares the same header, status-check and
        /// untyped-result path as every sibling method.
        /// </summary>
        public async Task<object> CreateMedicalCertificateForUserAsync(CreateMedicalCertificateForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/CreateMedicalCertificateForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Posts a combined user-and-dependent request. The whole model is sent as one body, so the
        /// call does not split the user and dependent parts.
        /// </summary>
        public async Task<object> CreateUserAndDependentRequestAsync(CreateUserAndDependentRequestModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/CreateUserAndDependentRequest"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Deletion also goes out as a POST, like every call here. The route segment is spelled
        /// with a lowercase m, exactly as in the method name.
        /// </summary>
        public async Task<object> DeletemedicalCertificateAsync(DeletemedicalCertificateModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/DeletemedicalCertificate"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Sends edits to a user's temporary documents. Only the route string distinguishes this
        /// call from the other document methods.
        /// </summary>
        public async Task<object> EditTemporaryDocumentsForUserAsync(EditTemporaryDocumentsForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/EditTemporaryDocumentsForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Asks for the Dc and Dt values of a medical center, keeping those names as they stand in
        /// the route. The returned value is the raw deserialized body.
        /// </summary>
        public async Task<object> GetDcAndDtForMedicalCenterAsync(GetDcAndDtForMedicalCenterModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDcAndDtForMedicalCenter"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Fetches the detail documents for a user under the InsurancePersonnel prefix, unlike the
        /// user-detail call that follows it.
        /// </summary>
        public async Task<object> GetDetailDocumentsForUserAsync(GetDetailDocumentsForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDetailDocumentsForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// One of the two routes under api/PersonnelInsurance instead of api/InsurancePersonnel.
        /// Moving it to the common prefix would send it to a different address.
        /// </summary>
        public async Task<object> GetDetailUserAsync(GetDetailUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/PersonnelInsurance/GetDetailUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Requests the list of related medical centers shown as evidence. The long route segment
        /// matches the method name word for word.
        /// </summary>
        public async Task<object> GetDisplayTheListOfRelatedMedicalCentersAsEvidenceAsync(GetDisplayTheListOfRelatedMedicalCentersAsEvidenceModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDisplayTheListOfRelatedMedicalCentersAsEvidence"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Fetches documents using whatever filter fields the request model carries. Nothing is
        /// validated locally before posting.
        /// </summary>
        public async Task<object> GetDocumentsAsync(GetDocumentsModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDocuments"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// The admin variant of the document-detail lookup. It is kept separate from the user
        /// variant by its route and its request model.
        /// </summary>
        public async Task<object> GetDocumentsDetailsForAdminAsync(GetDocumentsDetailsForAdminModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDocumentsDetailsForAdmin"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Gets a document title. Its route is GetDocumentTitle in the singular, unlike the plural
        /// GetInformationDocumentTitles further down.
        /// </summary>
        public async Task<object> GetDocumentTitleAsync(GetDocumentTitleModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDocumentTitle"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Looks up the coverage for a document type. The related combined call
        /// GetTypeDocumentAndCoverage posts to a separate route.
        /// </summary>
        public async Task<object> GetDocumentTypeCoverageAsync(GetDocumentTypeCoverageModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetDocumentTypeCoverage"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// The method name and route are plural, while the request model is the singular
        /// GetInformationDocumentTitleModel. Keep that pairing when changing the interface.
        /// </summary>
        public async Task<object> GetInformationDocumentTitlesAsync(GetInformationDocumentTitleModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetInformationDocumentTitles"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Lists medical certificates. The variants that follow narrow the list to representatives,
        /// a user, or temporary certificates, each on its own route.
        /// </summary>
        public async Task<object> GetListMedicalCertificateAsync(GetListMedicalCertificateModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetListMedicalCertificate"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Lists medical certificates for representatives. The body is whatever the representatives
        /// request model defines.
        /// </summary>
        public async Task<object> GetListMedicalCertificateForRepresentativesAsync(GetListMedicalCertificateForRepresentativesModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetListMedicalCertificateForRepresentatives"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Lists a single user's medical certificates. The only difference from the general list
        /// call is the route and the request model.
        /// </summary>
        public async Task<object> GetListMedicalCertificateForUserAsync(GetListMedicalCertificateForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetListMedicalCertificateForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Lists temporary certificates for a medical admin. It pairs with the user-facing
        /// temporary list below, which has its own route.
        /// </summary>
        public async Task<object> GetListMedicalCertificateTemporaryForMedicalAdminAsync(GetListMedicalCertificateTemporaryForMedicalAdminModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetListMedicalCertificateTemporaryForMedicalAdmin"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Lists temporary certificates for a user. The result is returned untyped, like every
        /// other list call here.
        /// </summary>
        public async Task<object> GetListMedicalCertificateTemporaryForUserAsync(GetListMedicalCertificateTemporaryForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetListMedicalCertificateTemporaryForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Lists a user's requests for additional insurance. GetRequestAdditionalInsuranceAsync
        /// below posts to a different route.
        /// </summary>
        public async Task<object> GetListRequestAdditionalInsuranceForUserAsync(GetListRequestAdditionalInsuranceForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetListRequestAdditionalInsuranceForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Fetches medical centers. The tooth variant that follows uses its own route and request
        /// model.
        /// </summary>
        public async Task<object> GetMedicalCentersAsync(GetMedicalCentersModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetMedicalCenters"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Fetches the tooth medical centers, keeping that name as it stands in the route. It uses
        /// the same post and check sequence as the general list.
        /// </summary>
        public async Task<object> GetMedicalCentersToothAsync(GetMedicalCentersToothModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetMedicalCentersTooth"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Looks up a national code for a medical center admin. The route segment is kept exactly
        /// as written, including "CodeToFor".
        /// </summary>
        public async Task<object> GetNationalCodeToForAdminMedicalCenterAsync(GetNationalCodeToForAdminMedicalCenterModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetNationalCodeToForAdminMedicalCenter"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// The interface-check counterpart of the previous lookup. Only the final route segment and
        /// the model type change.
        /// </summary>
        public async Task<object> GetNationalCodeToForCheckInterFaceAsync(GetNationalCodeToForCheckInterFaceModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetNationalCodeToForCheckInterFace"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// The route repeats the method name character for character, digit included. Renaming the
        /// method would not change the address it posts to.
        /// </summary>
        public async Task<object> GetObligatio0nsOfCentersAsync(GetObligatio0nsOfCentersModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetObligatio0nsOfCenters"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Asks for the remaining amount of a certificate ceiling. Any amount comes back inside the
        /// untyped object, so callers must read it out of the result.
        /// </summary>
        public async Task<object> GetRemainingAmountOfTheCertificateCeilingAsync(GetRemainingAmountOfTheCertificateCeilingModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetRemainingAmountOfTheCertificateCeiling"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Fetches the list of representatives, using the same request-and-check sequence as the
        /// other list calls.
        /// </summary>
        public async Task<object> GetRepresentativesListAsync(GetRepresentativesListModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetRepresentativesList"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Fetches additional-insurance requests without the user-scoped route used by
        /// GetListRequestAdditionalInsuranceForUserAsync.
        /// </summary>
        public async Task<object> GetRequestAdditionalInsuranceAsync(GetRequestAdditionalInsuranceModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetRequestAdditionalInsurance"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Gets the status of a user's medical certificate. Any status value arrives inside the
        /// untyped object rather than as a typed field.
        /// </summary>
        public async Task<object> GetStatusMedicalCertificateForUserAsync(GetStatusMedicalCertificateForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetStatusMedicalCertificateForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Reads a user's temporary documents. It posts to a different route from
        /// EditTemporaryDocumentsForUserAsync, which sends edits to the same kind of record.
        /// </summary>
        public async Task<object> GetTemporaryDocumentsForUserAsync(GetTemporaryDocumentsForUserModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetTemporaryDocumentsForUser"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// The second route under api/PersonnelInsurance. Like the user-detail call, it must keep
        /// that prefix to reach its endpoint.
        /// </summary>
        public async Task<object> GetTheRemainingAmountOfAllDocumentsAsync(GetTheRemainingAmountOfAllDocumentsModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/PersonnelInsurance/GetTheRemainingAmountOfAllDocuments"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Gets document types together with their coverage in one call, on a route separate from
        /// GetDocumentTypeCoverage.
        /// </summary>
        public async Task<object> GetTypeDocumentAndCoverageAsync(GetTypeDocumentAndCoverageModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/GetTypeDocumentAndCoverage"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }

        /// <summary>
        /// Posts a request to cancel insurance. Like every other method, it returns the
        /// deserialized body after the status check.
        /// </summary>
        public async Task<object> RequestCancelInsuranceAsync(RequestCancelInsuranceModel.Request request)
        {
            Dictionary<string, string> headers = await GetHeaders();
            RestResponse response = await HttpService.PostAsync(EsbUriBuilder("api/InsurancePersonnel/RequestCancelInsurance"), request, headers);
            CheckResponseStatusCode(response);
            return Deserialize<object>(response.Content);
        }
    }
}
