/*
 * Checks patient groups, interests, the record page and the patient edit against rows saved
 * through the Users fixture. Each test makes its own clinic through ClinicAsync or saves its own
 * patient, and reads back only those. Get resolves the service under test from the scope the test
 * opens. Scopes given a clinic id are used where results must belong to that clinic.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.DTOs.Requests.PatientGroup;
using VelraNo.Application.DTOs.Requests.PatientRecord;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

/// <summary>
/// The patient's jobs that save or read back what a request or response type carries: patient
/// groups, interests, the record page's receptions and the edit of a patient's name and insurance.
/// </summary>
[Collection("Users")]
public class PatientRequestsTests(UsersFixture fixture)
{
    /// <summary>
    /// Resolves from the given scope, so the service works with the user and clinic that scope was
    /// opened with.
    /// </summary>
    private T Get<T>(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task Patient_groups_are_created_and_edited_in_the_clinic()
    {
        // The listing below must return exactly these two groups, so it depends on GetAsync
        // reading only the scope's clinic.
        var clinic = await fixture.ClinicAsync("groups");
        using var scope = fixture.Scope(0, clinic.Id);
        var service = Get<IPatientGroupService>(scope);

        var vip = await service.CreateAsync(new CreatePatientGroupDto { Title = "vip" });
        await service.CreateAsync(new CreatePatientGroupDto { Title = "staff" });
        // Renames vip in place; no third group is created.
        await service.UpdateAsync(new UpdatePatientGroupDto { Id = vip.Id, Title = "gold" });

        // Order() sorts the titles, so the check does not depend on the order GetAsync returns
        // them in.
        Assert.Equal(["gold", "staff"], (await service.GetAsync()).Select(x => x.Title).Order());
        // Neither create DTO names a clinic, so the ClinicId comes from the scope.
        Assert.All(await service.GetAsync(), x => Assert.Equal(clinic.Id, x.ClinicId));
    }

    [Fact]
    public async Task A_patients_interests_are_added_and_listed_with_their_names_and_descriptions()
    {
        var patient = await fixture.SaveAsync(new Patient { User = new User { UserName = "interested" } });
        var books = await fixture.SaveAsync(new Interests { Title = "books" });
        var music = await fixture.SaveAsync(new Interests { Title = "music" });
        using var scope = fixture.Scope();
        var service = Get<IPatientInterestsService>(scope);

        await service.AddAsync(new AddPatientInterestDto { PatientId = patient.Id, InterestsId = books.Id, Description = "novels" });
        await service.AddAsync(new AddPatientInterestDto { PatientId = patient.Id, InterestsId = music.Id, Description = "jazz" });

        // Both arguments after the patient id are null, which must list every interest; the (name,
        // description) pairs are sorted before comparing.
        Assert.Equal([("books", "novels"), ("music", "jazz")], (await service.GetAsync(patient.Id, null, null)).Select(x => (x.InterestName, x.Description)).Order());
        // A second argument of "mus" narrows the list to music and leaves books out.
        Assert.Equal("music", Assert.Single(await service.GetAsync(patient.Id, "mus", null)).InterestName);
    }

    [Fact]
    public async Task The_record_page_lists_the_patients_receptions_with_insurance_receptionist_and_doctor()
    {
        var clinic = await fixture.ClinicAsync("record");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "54321", Expertise = new Expertise { Title = "General", SpecializedModules = [] }, User = new User { FirstName = "Reza", LastName = "Amini" } });
        var clerk = await fixture.SaveAsync(new User { FirstName = "Nima", LastName = "Sadri" });
        var insurance = await fixture.SaveAsync(new Insurance { Name = "tamin", CenterCode = "2" });
        var patient = await fixture.SaveAsync(new Patient { User = new User { UserName = "recorded" } });
        // Local factory: a reception on day 'day' of one month, with its next visit on the same
        // day of the following month, entered by the clerk for the doctor in this clinic.
        Reception Reception(int day, int? insuranceId) => new() { PatientId = patient.Id, DoctorId = doctor.Id, CreatorId = clerk.Id, InsuranceId = insuranceId, ClinicId = clinic.Id, ReceptionDate = new DateTime(2026, 1, day), NextVisitDate = new DateTime(2026, 2, day) };
        await fixture.SaveAsync(Reception(1, insurance.Id));
        // The second reception has no insurance, so its row must show a null insurance name.
        await fixture.SaveAsync(Reception(2, null));
        using var scope = fixture.Scope(0, clinic.Id);

        var page = await Get<IPatientRecordService>(scope).GetAsync(new GetPatientRecordParams { PatientId = patient.Id, DoctorId = doctor.Id, PageNumber = 1, PageSize = 10 });

        // Rows come back newest reception first: day 2 with no insurance, then day 1 with tamin.
        // Each row is indexed by camel-cased keys such as "insuranceName".
        Assert.Equal([(null, new DateTime(2026, 2, 2)), ("tamin", new DateTime(2026, 2, 1))], page.List.Select(x => ((string)x["insuranceName"], (DateTime?)x["nextVisitDate"])));
        // Each name is first and last name joined by one space, for the clerk as receptionist and
        // for the doctor.
        Assert.All(page.List, x => Assert.Equal(("Nima Sadri", "Reza Amini"), ((string)x["receptionistName"], (string)x["doctorFullName"])));
    }

    [Fact]
    public async Task An_edit_changes_the_patients_name_mobile_gender_and_insurance_and_is_read_back()
    {
        var clinic = await fixture.ClinicAsync("edit");
        var free = await fixture.SaveAsync(new Insurance { Name = "free", CenterCode = "1" });
        var salamat = await fixture.SaveAsync(new Insurance { Name = "salamat", CenterCode = "3" });
        var admin = await fixture.SaveAsync(new User { UserName = "editadmin" });
        // The admin user acts in the scope while the patient is created and edited.
        using var scope = fixture.Scope(admin.Id, clinic.Id);
        var service = Get<IPatientService>(scope);
        // AddAsync yields a pair; only the saved patient is kept, for its Id and UserId.
        var (patient, _) = await service.AddAsync(new CreatePatientDto
        {
            User = new UserForCreateDto { UserName = "pte", NationalCode = "9990004444", FirstName = "Sara", LastName = "Karimi", Mobile = "0912", Password = "p" },
            Patient = new PatientForCreateDto { InsuranceId = free.Id }
        });

        // The edit keeps the national code and changes names, mobile, gender, insurance and SMS
        // phone in one call, through both the user part and the patient part.
        await service.UpdateAsync(new EditPatientDto
        {
            User = new UserForEditDto { Id = patient.UserId, PatientId = patient.Id, NationalCode = "9990004444", FirstName = "Mina", LastName = "Rad", Mobile = "0935", Gender = Gender.Female },
            Patient = new PatientForEditDto { Id = patient.Id, InsuranceId = salamat.Id, SmsPhone = "0936" }
        });

        var read = await service.GetAsync(patient.Id);
        Assert.Equal(("Mina", "Rad", "0935", Gender.Female), (read.FirstName, read.LastName, read.Mobile, read.Gender));
        // GetAsync must join the insurance name to the new InsuranceId, and the unchanged national
        // code must read back as saved.
        Assert.Equal((salamat.Id, "salamat", "0936", "9990004444"), (read.InsuranceId, read.InsuranceName, read.SmsPhone, read.NationalCode));
    }
}
