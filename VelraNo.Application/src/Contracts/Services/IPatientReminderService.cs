/*
 * Declares the contract for patient reminders and their tracking entries, each with add, update,
 * query and delete operations. Adds return the created domain entities, while updates and deletes
 * return a bare Task.
 */
using VelraNo.Application.DTOs.Requests.PatientReminder;
using VelraNo.Application.DTOs.Requests.PatientReminderTracking;
using VelraNo.Application.DTOs.Responses.PatientReminder;
using VelraNo.Application.DTOs.Responses.PatientReminderTracking;
using VelraNo.Domain.Entities;

namespace VelraNo.Application.Contracts.Services;

public interface IPatientReminderService
{
    Task<PatientReminder> AddReminderAsync(AddPatientReminderDto addPatientReminderDto);

    Task UpdateReminderAsync(EditPatientReminderDto addPatientReminderDto);

    Task<IEnumerable<GetPatientReminderResponse>> GetRemindersAsync(GetPatientRemindersParams patientRemindersParams);

    Task DeleteReminderAsync(int id);

    Task<PatientReminderTracking> AddReminderTrackingAsync(AddPatientReminderTrackingDto addPatientReminderTrackingDto);

    /// <summary>
    /// Takes an EditPatientReminderTrackingDto, the edit counterpart of the add DTO.
    /// </summary>
    Task UpdateReminderTrackingAsync(EditPatientReminderTrackingDto addPatientRemindeTrackingrDto);

    Task<IEnumerable<GetPatientReminderTrackingResponse>> GetReminderTrackingsAsync(GetPatientReminderTrakingsParams request);

    Task DeleteTrackingAsync(int id);
    /// <summary>
    /// Toggling and finalizing each take only an int id.
    /// </summary>
    Task ToggleFinalAsync(int id);
    Task FinalizePatientReminderAsync(int id);
}
