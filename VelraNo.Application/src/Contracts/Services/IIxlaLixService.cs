/*
 * Groups the IxlaLix-side calls: patient login, creation and lookup by national code; center and
 * doctor lookups; shift dates and times; and reservations. ReserveTimeV2Async,
 * ValidationReserveTimeV2Async and UpdatePaidByIxlaLixReserveTimeV2Async form a V2 booking set
 * beside ReserveTimeAsync, which takes a ReserveTimeDto. Patient record reads cover medical files,
 * allergies, vital signs and diseases. GetCenterId takes an AccountingSecretKey string.
 */
using VelraNo.Application.DTOs.Requests.IxlaLix;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.ReserveTime;
using VelraNo.Application.DTOs.Responses.Allergies;
using VelraNo.Services.Responses.PagedList;
using VelraNo.Application.DTOs.Responses.VitalSign;
using VelraNo.Application.DTOs.Responses.Disease;

namespace VelraNo.Application.Contracts.Services;

/// <summary>
/// Booking and patient-record operations for IxlaLix. Paged queries return PagedList, and lookups by
/// id or code return single values.
/// </summary>
public interface IIxlaLixService
{
    /// <summary>
    /// Returns a read-only collection and takes no filter argument.
    /// </summary>
    Task<IReadOnlyCollection<GetDoctorsForIxlaLix>> GetDoctors();
    Task ReserveTimeAsync(ReserveTimeDto request);
    Task<IxlaLixPatientLoginResponse> PatientLoginAsync(IxlaLixLoginDto request);
    Task<PagedList<IxlaLixGetPatientReceptionSummaryResponse>> GetPatientReceptionSummaryAsync(
        IxlaLixGetPatientReceptionSummaryParams request);
    Task<IxlaLixGetReceptionDetailResponse> GetReceptionDetails(IxlaLixGetReceptionDetailsParams request);
    Task<PagedList<IxlaLixGetPatientAppointmentResponse>> GetPatientAppointmentsAsync(IxlaLixGetPatientAppointmentParams request);
    Task<PagedList<IxlaLixGetCenterAppointmentResponse>> GetCenterAppointmentsAsync(IxlaLixGetCenterAppointmentParams request);
    Task<IxlaLixGetPatientByIdResponse> GetPatientByIdAsync(int patientId);
    Task<PagedList<GetPatientMedicalFileResponse>> GetPatientMedicalFilesAsync(GetPatientMedicalFileParams request);
    Task<PagedList<GetPatientAllergiesResponse>> GetPatientAllergiesAsync(GetPatientAllergiesParams request);
    Task<PagedList<VitalSignForResponse>> GetVitalSignsAsync(GetVitalSignsParams request);
    Task<PagedList<PatientDiseaseForResponse>> GetPatientDiseaseAsync(GetPatientDiseaseParams request);
    Task<IEnumerable<GetDepartmentResponse>> GetDepartmentAsync(IxlaLixGetDepartmentsParams request);
    Task<IEnumerable<string>> GetCentersForPatientAsync(IxlaLixGetCentersForPatientParams request);
    Task<IEnumerable<string>> GetDoctorsForPatientAsync(IxlaLixGetDoctorsForPatientParams request);
    /// <summary>
    /// throwIfNotFound defaults to true, so a caller that wants no exception when nothing is found
    /// must pass false.
    /// </summary>
    Task<List<GetFreeTimesForReserveTimeDto>> GetDoctorShiftTimesAsync(
        IxlaLixGetCenterFreeTimesParams request,
        bool throwIfNotFound = true);
    /// <summary>
    /// Takes the same params type and throwIfNotFound default as GetDoctorShiftTimesAsync, but
    /// returns only DateTime values.
    /// </summary>
    Task<List<DateTime>> GetDoctorShiftDatesAsync(
        IxlaLixGetCenterFreeTimesParams request,
        bool throwIfNotFound = true);
    /// <summary>
    /// Returns a list of ints rather than one value, so callers must handle zero or several
    /// entries. createdByIxlaLix defaults to false.
    /// </summary>
    Task<List<int>> ReserveTimeV2Async(IxlaLixReserveTimeDto reserveTimeDto, bool createdByIxlaLix = false);
    Task ExpiredAppointmentCleanerAsync();
    Task UpdatePaidByIxlaLixReserveTimeV2Async(IxlaLixUpdateReserveTimeDto request);
    /// <summary>
    /// Takes the same IxlaLixReserveTimeDto as ReserveTimeV2Async and returns no value.
    /// </summary>
    Task ValidationReserveTimeV2Async(IxlaLixReserveTimeDto reserveTimeDto);
    Task<int> CratePatientAsync(IxlaLixCreatePatientDto request);
    Task<int> GetPatientId(string NationalCode);
    /// <summary>
    /// Returns a nullable Guid, so callers must handle a null center id.
    /// </summary>
    Task<Guid?> GetCenterId(string AccountingSecretKey);
    Task<List<string>> GetCentersByDoctor(string NationalCode);
    /// <summary>
    /// Each select-list call takes its own params type and returns a List of its matching response
    /// type.
    /// </summary>
    Task<List<IxlaLixGetCenterSelectListResponse>> GetCenterSelectListAsync(IxlaLixGetCenterSelectListParams request);
    Task<List<IxlaLixGetDoctorSelectListResponse>> GetDoctorSelectListAsync(IxlaLixGetDoctorSelectListParams request);
    Task<List<IxlaLixGetPatientSelectListResponse>> GetPatientSelectListAsync(IxlaLixGetPatientSelectListParams request);

}
