/*
 * Checks the static lookup service and the insurance service against rows saved through the
 * fixture. It covers expertises with per-office custom codes, stored title lists, enum-backed
 * lists, and searches by name or id. Each test opens an fx.Request scope: with an office where
 * custom codes matter, without one otherwise. Saved titles carry a Guid, so contains-checks find
 * this test's rows among any others.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The lookup lists of the forms and the insurers.
/// </summary>
[Collection("Clinics")]
public class StaticDataTests(ClinicsFixture fx)
{
    [Fact]
    public async Task The_expertise_list_carries_the_centers_custom_code_and_is_found_by_it_and_by_name()
    {
        var office = await fx.Office();
        var title = "Cardiology " + Guid.NewGuid();
        // The custom code C7 is attached for this office only. Searching by C7 finds the expertise
        // with that code, while another office's scope finds nothing.
        var expertise = await fx.SaveAsync(new Expertise { Title = title, ExpertiseCustomCodes = [new() { Code = "C7", OfficeId = office.Id }] });
        using var scope = fx.Request(office.Id);
        var service = scope.Get<IStaticDataService>();

        var found = Assert.Single(await service.GetExpertiseAsync("C7"));
        Assert.Equal((expertise.Id, "C7"), (found.Id, found.CustomCode));
        Assert.Contains(await service.GetExpertiseAsync(), x => x.Id == expertise.Id);
        Assert.Equal(title, (await service.GetExpertiseAsync(expertise.Id)).Title);
        // An id that matches no expertise gives null rather than an exception.
        Assert.Null(await service.GetExpertiseAsync(int.MaxValue));
        Assert.Equal(expertise.Id, await service.GetExpertiseIdByName(title));
        // getExpertiseId returns the id for a known title and falls back to 1 for an unknown one.
        Assert.Equal((expertise.Id, 1), (await service.getExpertiseId(title), await service.getExpertiseId("no such")));
        using var other = fx.Request((await fx.Office()).Id);
        Assert.Empty(await other.Get<IStaticDataService>().GetExpertiseAsync("C7"));
    }

    [Fact]
    public async Task The_stored_lists_are_read_whole_and_the_enum_lists_follow_their_enums()
    {
        var tag = Guid.NewGuid().ToString();
        await fx.SaveAsync(new Education { Title = "Master " + tag });
        await fx.SaveAsync(new Job { Title = "Nurse " + tag, Comment = "" });
        await fx.SaveAsync(new MaritalStatus { Title = "Single " + tag, Comment = "" });
        await fx.SaveAsync(new MaterialUnitType { Title = "Box " + tag, Comment = "" });
        using var scope = fx.Request(null);
        var service = scope.Get<IStaticDataService>();

        Assert.Contains(await service.GetEducationAsync(), x => x.Title == "Master " + tag);
        Assert.Contains(await service.GetJobsAsync(), x => x.Title == "Nurse " + tag);
        Assert.Contains(await service.GetMartialStatusAsync(), x => x.Title == "Single " + tag);
        Assert.Contains(await service.GetMaterialUnitTypeAsync(), x => x.Title == "Box " + tag);

        Assert.Equal(Enum.GetValues<BloodType>().Select(x => (int)x), service.GetBloodType().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<ComputingDoctorServiceAmountType>().Select(x => (int)x), service.GetDoctorServicePaymentMethods().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<Gender>().Select(x => (int)x), service.GetGenders().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<SpecializedDoctorModules>().Select(x => (int)x), service.GetSpecializedModules().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<ShiftType>().Select(x => (int)x), service.GetShiftTypes().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<ReceptionFinancialState>().Select(x => (int)x), service.GetReceptionFinancialStates().Select(x => x.Id));
        var days = Enum.GetValues<WeekDays>().Select(x => (int)x).ToList();
        // GetWeekDays moves the enum's seventh value to the front and keeps the rest in order.
        // With values a to g the expected ids are g, a, b, c, d, e, f.
        Assert.Equal([days[6], .. days[..6], .. days[7..]], service.GetWeekDays().Select(x => x.Id));

        // The two given strings must map to Female and Male respectively.
        Assert.Equal((Gender.Female, Gender.Male), (service.getGender("زن"), service.getGender("مرد")));
        // A slash-separated year/month/day string converts to the given DateTime. Text that is not
        // a date gives null instead of throwing.
        Assert.Equal(new DateTime(2024, 3, 20), service.GetMiladiDate("1403/01/01"));
        Assert.Null(service.GetMiladiDate("not a date"));
    }

    [Fact]
    public async Task An_insurer_is_found_by_name_and_id_and_an_unknown_name_falls_back_to_one()
    {
        var name = "Insurer " + Guid.NewGuid();
        // Random.Shared.Next excludes int.MaxValue, so Id + 1 below cannot overflow and Id - 1
        // stays positive.
        var insurance = await fx.SaveAsync(new Insurance { Id = Random.Shared.Next(100_000, int.MaxValue), Name = name, CenterCode = "3" });
        using var scope = fx.Request(null);
        var service = scope.Get<IInsuranceService>();

        Assert.Equal([insurance.Id], (await service.GetInsurancesAsync(name)).Select(x => x.Id));
        // The second argument narrows the name search to one id, so a different id yields nothing.
        Assert.Empty(await service.GetInsurancesAsync(name, insurance.Id + 1));
        // GetIdByName falls back to 1 for an unknown name, the same fallback getExpertiseId uses.
        Assert.Equal((insurance.Id, 1), (await service.GetIdByName(name), await service.GetIdByName("no such insurer")));
        Assert.Equal(insurance.Id, await scope.Get<IStaticDataService>().getInsuranceId(name));
        // The existence check must be true for the saved id and false for Id - 1, which no insurer
        // is expected to hold.
        Assert.Equal((true, false), (await service.IsInsuranceExists(insurance.Id), await service.IsInsuranceExists(insurance.Id - 1)));
    }
}
