/*
 * Adds patients to the context and reads them back by patient id, by user id or by both. Reads
 * return either tracked entities or untracked single fields, and additions are only staged until
 * the context saves its changes.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Persistence.Repository;

public class PatientRepository(ApplicationDbContext context) : IPatientRepository
{
    public void AddPatient(Patient patient)
    {
        context.Patients.Add(patient);
    }
    
    public async Task<Patient?> GetPatientWithUserByUserId(int userId)
    {
        // Loads the tracked patient linked to the user together with its User, or null when the
        // user has no patient. With several matches only the first row returned is kept.
        return await context.Patients.Where(x => x.UserId == userId)
                      .Include( patient=> patient.User)
                      .AsSplitQuery()
                      .FirstOrDefaultAsync();
    }

    public async Task<Patient?> GetPatientByIdAndUserId(int patientId, int userId)
    {
        // Both ids must match, so a patient id owned by another user gives null.
        return await context.Patients.FirstOrDefaultAsync(x => x.Id == patientId && x.UserId == userId);
    }

    public async Task<Patient?> FindAsync(int patientId)
    {
        return await context.Patients.FindAsync(patientId);
    }

    public async Task<int> GetUserId(int patientId)
    {
        // With no matching patient, FirstOrDefaultAsync yields the int default, so the result is 0
        // rather than null.
        return await context.Patients.AsNoTracking().Where(x => x.Id == patientId).Select(x => x.UserId).FirstOrDefaultAsync();
    }

    public async Task<string?> GetFullName(int patientId)
    {
        // Builds the name inside the query as first name, a space, then last name, e.g. "A" and
        // "B" give "A B". The result is null if the patient is absent.
        return await context.Patients.AsNoTracking()
        .Where(x => x.Id == patientId)
        .Select(x => x.User.FirstName + " " + x.User.LastName)
        .FirstOrDefaultAsync();
    }

    public async Task<string?> GetSmsPhoneByPatientId(int patientId)
    {
        return await context.Patients.AsNoTracking()
            .Where(x => x.Id == patientId)
            .Select(x => x.SmsPhone)
            .FirstOrDefaultAsync();
    }
}
