/*
 * Declares per-center queries: a count of active users, whether a doctor, assistant or secretary
 * is marked deleted, and whether each of these roles belongs to a given office or clinic.
 */
using System.Threading.Tasks;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.License;
public interface IVelranoLicenseCenterService
{
    /// <summary>
    /// تعداد کاربران فعال در مرکز را بر می گرداند
    /// </summary>
    Task<int> GetNumberOfActiveUsersAsync(BaseCenterDto centerModel);
    #region Is Deleted from Clinic OR Office    
    /// <summary>
    /// Each deletion check takes its own DTO for its role, while the membership checks below take a
    /// plain integer person id and an office or clinic id.
    /// </summary>
    Task<bool> IsDoctorDeletedAsync(IsDoctorDeletedDto doctorDeletedDto);
    Task<bool> IsAssistantDeletedAsync(IsAssistantDeletedDto assistantDeletedDto);
    Task<bool> IsSecretaryDeletedAsync(IsSecretaryDeletedDto secretaryDeletedDto);
    Task<bool> IsDoctorExistInOfficeAsync(int doctorId, int officeId);
    Task<bool> IsDoctorExistInClinicAsync(int doctorId, int clinicId);
    Task<bool> IsSecretaryExistInOfficeAsync(int secretaryId, int officeId);
    Task<bool> IsSecretaryExistInClinicAsync(int secretaryId, int clinicId);
    Task<bool> IsAssistantExistInOfficeAsync(int assistantId, int officeId);
    Task<bool> IsAssistantExistInClinicAsync(int assistantId, int clinicId);
    #endregion
}
