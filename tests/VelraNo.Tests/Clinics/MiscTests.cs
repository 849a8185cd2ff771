/*
 * Tests that run the dental, general-health, favourite-drug and patient-cache-key services against
 * rows saved through the shared fixture. Each runs inside a request scope tied to an office or to
 * none. The dental checks depend on the doctor's expertise carrying a Dental specialized module,
 * and health answers are joined back to their attribute options, group and category. Favourite
 * drugs are added and removed per doctor, and the cache key comes only from the search DTO and the
 * scope's office.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DentalStatus;
using VelraNo.Application.DTOs.Requests.Favorites;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.DTOs.Requests.Patient;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Infrastructure.Services;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Dental records, a patient's general health answers, a doctor's favourite drugs and the patients list's cache key.
/// </summary>
[Collection("Clinics")]
public class MiscTests(ClinicsFixture fx)
{
    [Fact]
    public async Task Dental_history_needs_a_dentist_and_a_dental_status_is_kept_to_its_center()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        // Visit builds an unsaved reception for the test patient whose new doctor has an expertise
        // with the given specialized modules. Saving one with the Dental module and one with none
        // yields a dental and a non-dental reception.
        Reception Visit(Dictionary<SpecializedDoctorModules, string> modules) => new() { PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Teeth", SpecializedModules = modules } } };
        var dentist = await fx.SaveAsync(Visit(new() { [SpecializedDoctorModules.Dental] = "Dental" }));
        var general = await fx.SaveAsync(Visit(new()));
        using var scope = fx.Request(office.Id);
        // The resolved IDentalService is cast to DentalService for the calls below; the cast
        // throws InvalidCastException if another implementation is registered.
        var dental = (DentalService)scope.Get<IDentalService>();

        await dental.ValidateInsertHistory(dentist.Id);
        // A reception whose doctor has no Dental module is refused, as is an id that no reception
        // has.
        await Assert.ThrowsAsync<BadRequestException>(() => dental.ValidateInsertHistory(general.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => dental.ValidateInsertHistory(int.MaxValue));
        Assert.Equal(Enum.GetValues<ToothType>().Select(x => (int)x), dental.GetToothTypes().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<ToothLocation>().Select(x => (int)x), dental.GetToothLocations().Select(x => x.Id));

        var statuses = scope.Get<IDentalStatusService>();
        // The DTO gives no office, yet the saved status carries the request's office id, so the
        // office comes from the scope; ToothNumber is a single char.
        var status = await statuses.AdAsync(new AddDentalStatusDto { PatientId = patient.Id, ReceptionId = dentist.Id, ToothNumber = '6', Comment = "caries" });
        Assert.Equal((office.Id, '6'), (status.OfficeId.Value, status.ToothNumber.Value));
        Assert.Equal(Enum.GetValues<DentalStatusType>().Select(x => (int)x), statuses.GetStatuses().Select(x => x.Id));
    }

    [Fact]
    public async Task A_patients_health_answers_are_read_with_their_chosen_options_and_categories()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var attribute = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Habits", OfficeId = office.Id, Options = [new() { Id = 1, Name = "Smoking" }, new() { Id = 2, Name = "Sport" }],
            Group = new GeneralHealthInfoGroup { Name = "Life", OfficeId = office.Id } });
        var category = await fx.SaveAsync(new GeneralHealthInfoCategory { Name = "History", OfficeId = office.Id });
        // The answer picks Options[1], whose Id is 2, so the read below must resolve that id to
        // the name "Sport" and not "Smoking".
        await fx.SaveAsync(new GeneralHealthInformation { OfficeId = office.Id, PatientId = patient.Id, AttributeId = attribute.Id, GeneralHealthInfoCategoryId = category.Id,
            MultipleSelectedOptionIds = [attribute.Options[1].Id] });
        using var scope = fx.Request(office.Id);

        var answer = Assert.Single(await scope.Get<IGeneralHealthInfoService>().GetFullDataAsync(new GetGeneralHealthInfoParams { PatientId = patient.Id }));
        Assert.Equal(attribute.Id, answer.AttributeId);
        Assert.Equal(["Sport"], answer.MultipleSelectedOptionNames);
        // Filtering by a category id one above the saved one matches no answer, which shows the
        // category filter is applied.
        Assert.Empty(await scope.Get<IGeneralHealthInfoService>().GetFullDataAsync(new GetGeneralHealthInfoParams { PatientId = patient.Id, CategoryId = category.Id + 1 }));
        // Here the per-patient list returns the one category that the patient's saved answer
        // belongs to, as (Id, Title).
        Assert.Equal([(category.Id, "History")], (await scope.Get<IGeneralHealthInfoService>().GetPatientHealthInfoListAsync(patient.Id)).Select(x => (x.Id, x.Title)));
        Assert.Equal([attribute.Id], (await scope.Get<IGeneralHealthInfoAttributeService>().GetByGroupIdAsync(attribute.GroupId.Value)).Select(x => x.Id));
        Assert.Equal(Enum.GetValues<GeneralHealthInfoAttributeType>().Select(x => (int)x), scope.Get<IGeneralHealthInfoAttributeService>().GetAttributeTypes().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<GeneralHealthInfoCategoryType>().Select(x => (int)x), scope.Get<IGeneralHealthInfoCategoryService>().GetCategoryTypes().Select(x => x.Id));
    }

    [Fact]
    public async Task A_doctors_favourite_drugs_are_stored_and_removed_only_by_him()
    {
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });
        using var scope = fx.Request(null);
        var service = scope.Get<IFavoriteDrugService>();
        // An empty drug list and an unknown doctor id are both refused before anything is stored.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDrugAsync(new AddSalamatFavoriteDrugDto { DoctorId = doctor.Id, Drugs = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddDrugAsync(new AddSalamatFavoriteDrugDto { DoctorId = int.MaxValue, Drugs = [new() { Fullname = "x" }] }));

        await service.AddDrugAsync(new AddSalamatFavoriteDrugDto { DoctorId = doctor.Id, Drugs = [new() { Fullname = "Amoxicillin", Format = "CAP", Nationalnumber = Guid.NewGuid().ToString("N")[..10], Genericcode = "g" }] });
        var drug = Assert.Single(await service.GetDrugsAsync(doctor.Id));
        Assert.Equal("Amoxicillin", drug.Fullname);
        // Removing with another doctor's id throws, so only the owning doctor can remove a
        // favourite drug. The next call, with the right id, succeeds and leaves the list empty.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveDrugAsync(drug.Id.Value, doctor.Id + 1));
        await service.RemoveDrugAsync(drug.Id.Value, doctor.Id);
        Assert.Empty(await service.GetDrugsAsync(doctor.Id));
    }

    [Fact]
    public async Task Only_the_unfiltered_first_page_of_patients_is_cached_under_the_centers_key()
    {
        // The scope is tied to office 5, which supplies the office part of the generated key.
        using var scope = fx.Request(5);
        var service = scope.Get<ICacheKeyService>();

        Assert.True(service.TryGenerateGetPatientsCacheKey(new SearchPatientDto { PageNumber = 1, PageSize = 25 }, out var key));
        // Both keys have two parts after "get-patients-". The generated key leaves the first part
        // empty and puts the scope's office 5 second, giving "get-patients--5". The default key
        // puts the DTO's first value 3 first and leaves the second part empty because it is null,
        // giving "get-patients-3-".
        Assert.Equal(("get-patients--5", "get-patients-3-"), (key, service.GetPatientsDefaultCacheKey(new BaseCenterDto(3, null))));
        // Any page after the first, a name filter, or a request for deleted patients makes
        // TryGenerate return false; in the last case the out key is also set to null.
        Assert.False(service.TryGenerateGetPatientsCacheKey(new SearchPatientDto { PageNumber = 2, PageSize = 25 }, out _));
        Assert.False(service.TryGenerateGetPatientsCacheKey(new SearchPatientDto { PageNumber = 1, PageSize = 50, FirstName = "Ali" }, out _));
        Assert.False(service.TryGenerateGetPatientsCacheKey(new SearchPatientDto { PageNumber = 1, PageSize = 50, IsDelete = true }, out key));
        Assert.Null(key);
    }
}
