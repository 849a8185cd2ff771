/*
 * Checks that editing a vital sign without a date keeps the date the reading already had, and that
 * readings are listed newest first.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.VitalSign;

namespace VelraNo.Tests.Clinics;

[Collection("MedicalRecords")]
public class VitalSignTests(MedicalRecordsFixture fx)
{
    [Fact]
    public async Task An_edit_without_a_date_keeps_the_readings_own_dates()
    {
        var doctor = await fx.Doctor();
        var patient = (await fx.Reception()).PatientId;
        // The scope is opened with no center and with the doctor's user id.
        using var scope = fx.Request(null, doctor.UserId);
        var signs = scope.Get<IVitalSignService>();
        var lastWeek = DateTime.Today.AddDays(-7);

        var older = await signs.AddAsync(new AddVitalSignDto { PatientId = patient, DoctorId = doctor.Id, Pulse = 70, VitalSignDate = lastWeek });
        var today = await signs.AddAsync(new AddVitalSignDto { PatientId = patient, DoctorId = doctor.Id, Pulse = 80 });
        // VitalSignDate is left out, so the reading should keep the date from a week ago.
        await signs.UpdateAsync(new UpdateVitalSignDto { Id = older.Id, PatientId = patient, DrId = doctor.Id, Pulse = 75 });

        var read = (await signs.GetAsync(patient)).ToList();
        // Pulse is nullable, so a missing value becomes 0 to make the pairs comparable.
        Assert.Equal([(today.Id, 80), (older.Id, 75)], read.Select(x => (x.Id, x.Pulse ?? 0)));
        Assert.Equal(lastWeek, read[1].VitalSignDate);
    }
}
