/*
 * Adds patients and reads them by patient id, by user id, or by both together. It also returns a
 * patient's user id, full name, and SMS phone, where the patient and the phone may be null.
 */
using VelraNo.Domain.Entities;

namespace VelraNo.Domain.Repository;

public interface IPatientRepository
{
    void AddPatient(Patient patient);

    Task<Patient> GetPatientWithUserByUserId(int userId);
    Task<Patient> GetPatientByIdAndUserId(int patientId, int userId);

    Task<Patient?> FindAsync(int patientId);

    Task<int> GetUserId(int patientId);

    Task<string> GetFullName(int patientId);

    Task<string?> GetSmsPhoneByPatientId(int patientId);
}
