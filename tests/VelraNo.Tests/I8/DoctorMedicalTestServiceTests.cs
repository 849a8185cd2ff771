using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTestPatients;
using VelraNo.Application.DTOs.Requests.DoctorMedicalTests;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class DoctorMedicalTestServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task A_doctors_tests_and_the_results_recorded_for_a_patient_are_read_back_with_the_names_and_titles()
    {
        var clinic = await fixture.ClinicAsync("doctor-medical-tests");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "mt", User = new User { FirstName = "Reza", LastName = "Kia" }, Expertise = new Expertise { Title = "e" } });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Ahmadi" } });
        var sugar = await fixture.SaveAsync(new MedicalTest { Title = "sugar", ClinicId = clinic.Id });
        var fat = await fixture.SaveAsync(new MedicalTest { Title = "fat", ClinicId = clinic.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var tests = scope.ServiceProvider.GetRequiredService<IDoctorMedicalTestService>();
        var results = scope.ServiceProvider.GetRequiredService<IDoctorMedicalTestPatientService>();

        await tests.CreateAsync(new AddDoctorMedicalTestDto { DoctorId = doctor.Id, MedicalTestIds = [sugar.Id, fat.Id] });
        var listed = (await tests.GetAsync(new GetDoctorMedicalTestsParams { DoctorIds = [doctor.Id], PageNumber = 1, PageSize = 10 })).List.OrderBy(x => x.MedicalTestId).ToList();
        Assert.Equal([("Reza Kia", sugar.Id, "sugar"), ("Reza Kia", fat.Id, "fat")], listed.Select(x => (x.DoctorFullName, x.MedicalTestId, x.MedicalTestTitle)));
        Assert.Equal("fat", (await tests.GetByIdAsync(listed[1].Id)).MedicalTestTitle);

        await results.CreateAsync(new AddDoctorMedicalTestPatientRequestDto
        {
            DoctorId = doctor.Id, PatientId = patient.Id,
            Items = [new() { MedicalTestId = sugar.Id, Value = "95" }, new() { MedicalTestId = fat.Id, Value = "180" }]
        });
        var record = Assert.Single((await results.GetAsync(new GetDoctorMedicalTestPatientParams { DoctorId = doctor.Id, PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal(("Reza Kia", patient.Id, "Sara Ahmadi", 2), (record.DoctorFullName, record.PatientId, record.PatientFullName, record.Items.Count));
        Assert.Equal([("sugar", "95"), ("fat", "180")], (await results.GetByIdAsync(record.Id)).Items.OrderBy(x => x.MedicalTestId).Select(x => (x.MedicalTestTitle, x.Value)));
    }
}
