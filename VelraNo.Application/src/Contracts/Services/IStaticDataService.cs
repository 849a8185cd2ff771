/*
 * Contract for lookup data used to fill select lists: some lists are read asynchronously, others
 * are returned synchronously, and several members turn a text value into an id, an enum or a date.
 */
using VelraNo.Application.DTOs.Responses;
using VelraNo.Application.DTOs.Responses.Doctor;


namespace VelraNo.Application.Contracts.Services;

public interface IStaticDataService
{
    Task<IEnumerable<GetDoctorExpertiseResponse>> GetExpertiseAsync(string customCode = null);
    /// <summary>
    /// Overload of the expertise read: an int id returns one item, while the string overload above
    /// returns a list.
    /// </summary>
    Task<GetDoctorExpertiseResponse> GetExpertiseAsync(int id);
    Task<int> GetExpertiseIdByName(string text);
    Task<IEnumerable<SelectListResponseDto>> GetEducationAsync();
    Task<IEnumerable<SelectListResponseDto>> GetJobsAsync();
    Task<IEnumerable<SelectListResponseDto>> GetMartialStatusAsync();
    Task<IEnumerable<SelectListResponseDto>> GetMaterialUnitTypeAsync();
    IEnumerable<SelectListResponseDto> GetBloodType();
    IEnumerable<SelectListResponseDto> GetDoctorServicePaymentMethods();
    IEnumerable<SelectListResponseDto> GetGenders();
    IEnumerable<SelectListResponseDto> GetSpecializedModules();
    IEnumerable<SelectListResponseDto> GetWeekDays();
    IEnumerable<SelectListResponseDto> GetShiftTypes();
    IEnumerable<SelectListResponseDto> GetReceptionFinancialStates();
    Task<int> getInsuranceId(string text);
    Task<int> getExpertiseId(string text);
    Shared.AppEnums.Gender getGender(string text);
    /// <summary>
    /// The nullable return lets an implementation report text that gives no date, so callers must
    /// check for null.
    /// </summary>
    DateTime? GetMiladiDate(string text);
}
