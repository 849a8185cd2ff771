/*
 * Links patients to a center: adding, reading the CenterPatient by patient id, removing by id,
 * toggling and moving the patient into a group.
 */
using VelraNo.Application.DTOs.Requests.CenterPatient;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services
{
    public interface ICenterPatientService
    {
        /// <summary>
        /// useTransaction defaults to true.
        /// </summary>
        Task AddPatientToCenterAsync(AddCenterPatientDto addCenterPatientDto, bool useTransaction = true);
        Task<CenterPatient> GetAsync(int patientId);
        Task RemoveCenterPatientAsync(int id);
        Task ToggleAsync(int patientId);
        Task UpdateGroupAsync(int patientId, int groupId);
    }
}
