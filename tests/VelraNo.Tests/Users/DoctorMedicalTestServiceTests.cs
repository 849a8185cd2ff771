/*
 * Checks two services around clinic medical tests: one links a doctor to tests, the other stores
 * the values a doctor records for a patient. SeedAsync saves a clinic, a named doctor and two
 * tests. Each test resolves its service from a scope given the clinic id and compares projected
 * tuples. The tuples are sorted first, so the assertions do not depend on the order the service
 * returns rows in.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTests;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Users;

/// <summary>
/// A clinic's tests of a doctor and the values a doctor records for a patient, read back with
/// the doctor's and the patient's names and the tests' titles.
/// </summary>
[Collection("Users")]
public class DoctorMedicalTestServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// Returns only the clinic's id, since callers need nothing else from the clinic.
    /// </summary>
    private async Task<(int Clinic, Doctor Doctor, MedicalTest Sugar, MedicalTest Iron)> SeedAsync()
    {
        var clinic = await fixture.ClinicAsync("lab");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "1", User = new User { FirstName = "Reza", LastName = "Kia" }, Expertise = new Expertise { Title = "lab" } });
        var sugar = await fixture.SaveAsync(new MedicalTest { Title = "sugar", ClinicId = clinic.Id });
        var iron = await fixture.SaveAsync(new MedicalTest { Title = "iron", ClinicId = clinic.Id });
        return (clinic.Id, doctor, sugar, iron);
    }

    [Fact]
    public async Task A_doctors_tests_are_listed_and_read_with_the_doctors_name_and_the_tests_title()
    {
        var (clinic, doctor, sugar, iron) = await SeedAsync();
        using var scope = fixture.Scope(clinicId: clinic);
        var tests = scope.ServiceProvider.GetRequiredService<IDoctorMedicalTestService>();
        // One call with two test ids gives two listed rows, one per test.
        await tests.CreateAsync(new AddDoctorMedicalTestDto { DoctorId = doctor.Id, MedicalTestIds = [sugar.Id, iron.Id] });

        var page = (await tests.GetAsync(new GetDoctorMedicalTestsParams { DoctorIds = [doctor.Id], PageNumber = 1, PageSize = 10 })).List;
        // DoctorFullName is the first and last name joined by a space ("Reza Kia"). Sorting by
        // title puts "iron" before "sugar".
        Assert.Equal([("Reza Kia", "iron", iron.Id), ("Reza Kia", "sugar", sugar.Id)], page.Select(x => (x.DoctorFullName, x.MedicalTestTitle, x.MedicalTestId)).OrderBy(x => x.MedicalTestTitle));
        // page[0] is whatever row the service returned first. The check uses that row's own title
        // instead of assuming which test it is.
        var one = await tests.GetByIdAsync(page[0].Id);
        Assert.Equal((doctor.Id, page[0].MedicalTestTitle, "Reza Kia"), (one.DoctorId, one.MedicalTestTitle, one.DoctorFullName));
    }

    [Fact]
    public async Task A_patients_test_values_are_saved_for_the_clinic_edited_and_read_back()
    {
        var (clinic, doctor, sugar, iron) = await SeedAsync();
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Ahmadi" } });
        using var scope = fixture.Scope(clinicId: clinic);
        var records = scope.ServiceProvider.GetRequiredService<IDoctorMedicalTestPatientService>();
        // A single record carries both values as separate items.
        await records.CreateAsync(new AddDoctorMedicalTestPatientRequestDto { DoctorId = doctor.Id, PatientId = patient.Id,
            Items = [new() { MedicalTestId = sugar.Id, Value = "95" }, new() { MedicalTestId = iron.Id, Value = "60" }] });

        var listed = Assert.Single((await records.GetAsync(new GetDoctorMedicalTestPatientParams { PatientIds = [patient.Id], PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal((doctor.Id, "Reza Kia", patient.Id, "Sara Ahmadi"), (listed.DoctorId, listed.DoctorFullName, listed.PatientId, listed.PatientFullName));
        // Order() sorts the tuples by title and then by value, giving iron before sugar.
        Assert.Equal([("iron", "60"), ("sugar", "95")], listed.Items.Select(x => (x.MedicalTestTitle, x.Value)).Order());

        var sugarItem = listed.Items.Single(x => x.MedicalTestId == sugar.Id);
        // The update sends only the sugar item, with its existing Id and the new value 110.
        await records.UpdateAsync(new UpdateDoctorMedicalTestPatientRequestDto { Id = listed.Id, DoctorId = doctor.Id, PatientId = patient.Id, Items = [new() { Id = sugarItem.Id, MedicalTestId = sugar.Id, Value = "110" }] });
        // A new scope is used so the read does not come from entities the first scope's context
        // already tracks.
        using var read = fixture.Scope(clinicId: clinic);
        var one = await read.ServiceProvider.GetRequiredService<IDoctorMedicalTestPatientService>().GetByIdAsync(listed.Id);
        // After the update, the record holds just one item: sugar with "110". The iron item is no
        // longer present.
        Assert.Equal([(sugar.Id, "sugar", "110")], one.Items.Select(x => (x.MedicalTestId, x.MedicalTestTitle, x.Value)));
    }
}
