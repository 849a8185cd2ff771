/*
 * Covers small services used around a visit: removals, the most-used-drugs query, a random wise
 * text, a report template's text per center and enum-backed lookup lists. Data is saved directly
 * through the fixture. Services are then resolved from fx.Request scopes, with or without an
 * office, and their results are checked. Each removal is tried twice; the second attempt must
 * raise BadRequestException.
 */
using VelraNo.Application.DTOs.Requests.ParaClinicReportTemplate;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DoctorReasonForReference;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The small jobs of the visit: removals, a random wise text, a template's text, a doctor's most used drugs and the lookup lists.
/// </summary>
[Collection("Clinics")]
public class SmallJobsTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_vital_sign_an_image_template_and_a_group_drug_are_removed_once()
    {
        var patient = await fx.Patient();
        // The doctor's user comes from Seed.NewUser and is saved together with the doctor and a
        // new expertise.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });
        var sign = await fx.SaveAsync(new VitalSign { PatientId = patient.Id, DoctorId = doctor.Id, Pulse = 70 });
        var template = await fx.SaveAsync(new VisitImageTemplate { DoctorId = doctor.Id, Image = [1] });
        // The group drug owns a new SalamatDrugsRepository row, whose Nationalnumber is ten hex
        // digits of a Guid.
        var drug = await fx.SaveAsync(new PrescribeGroupDrug { DoctorId = doctor.Id, SalamatDrugs = new SalamatDrugsRepository { Fullname = "Aspirin", Nationalnumber = Guid.NewGuid().ToString("N")[..10] } });
        // This scope has no office and is bound to the fixture's user.
        using var scope = fx.Request(null, (await fx.User()).Id);
        var context = fx.Context(scope);

        await scope.Get<IVitalSignService>().RemoveAsync(sign.Id);
        await scope.Get<IVisitImageTemplateService>().RemoveAsync(template.Id);
        await scope.Get<IPrescribeGroupDrugService>().RemoveAsync(drug.Id);
        Assert.False(await context.VitalSigns.AnyAsync(x => x.Id == sign.Id));
        Assert.False(await context.VisitImageTemplates.AnyAsync(x => x.Id == template.Id));
        Assert.False(await context.PrescribeGroupDrugs.AnyAsync(x => x.Id == drug.Id));
        // Removing the group drug must also remove its linked drug repository row, not only the
        // group drug itself.
        Assert.False(await context.SalamatDrugsRepository.AnyAsync(x => x.Id == drug.SalamatDrugRepoId));
        // Each repeated removal of an id that is already gone throws BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IVitalSignService>().RemoveAsync(sign.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IVisitImageTemplateService>().RemoveAsync(template.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IPrescribeGroupDrugService>().RemoveAsync(drug.Id));
    }

    [Fact]
    public async Task A_doctors_most_used_drugs_take_the_count_he_gives_most_often()
    {
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });
        var patient = await fx.Patient();
        var insurance = await fx.SaveAsync(new Insurance { Id = Random.Shared.Next(100_000, int.MaxValue), Name = "Drugs", CenterCode = "4" });
        // Local helper that builds prescribed drugs differing only in Count; all share the
        // insurer, national number, title and consumption.
        PrescribedDrug Drug(int count) => new() { InsuranceId = insurance.Id, NationalNumber = "N1", DrugTitle = "Aspirin", Count = count, Consumption = "daily" };
        // One reception with counts 2, 2 and 3. The query returns this drug once, with count 2,
        // because 2 occurs twice and 3 only once.
        await fx.SaveAsync(new Reception { DoctorId = doctor.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now,
            PrescribedDrugs = [Drug(2), Drug(2), Drug(3)] });
        using var scope = fx.Request(null);

        var drug = Assert.Single(await scope.Get<IPrescribeDrugService>().HighlyUsedDrugs(doctor.Id));
        Assert.Equal(("N1", 2, "daily"), (drug.NationalNumber, drug.Count, drug.Consumption));
        // No receptions are saved for doctor.Id + 1, so the query returns an empty list.
        Assert.Empty(await scope.Get<IPrescribeDrugService>().HighlyUsedDrugs(doctor.Id + 1));
    }

    [Fact]
    public async Task A_wise_text_is_drawn_at_random_and_a_report_template_gives_its_text_to_its_center()
    {
        // At least one wise text exists, so GetRandomAsync must return a non-null text.
        var text = await fx.SaveAsync(new WiseText { Text = "patience" });
        var office = await fx.Office();
        var template = await fx.SaveAsync(new ParaClinicReportTemplate { Title = "Liver", Text = "<p>normal</p>", CustomCode = "1", OfficeId = office.Id,
            ParaClinicReportType = new ParaClinicReportType { Name = "Sono", OfficeId = office.Id } });
        using var scope = fx.Request(office.Id);

        Assert.NotNull(await scope.Get<IWiseTextService>().GetRandomAsync());
        // In the template's own office GetTextAsync returns the stored HTML. Another office's
        // scope gets null rather than an exception.
        Assert.Equal("<p>normal</p>", await scope.Get<IParaClinicReportTemplateService>().GetTextAsync(template.Id));
        // Default parameters list the new office's templates, here just this one, carrying its
        // report type's name.
        var listed = Assert.Single(await scope.Get<IParaClinicReportTemplateService>().GetAsync(new GetParaClinicReportTemplateParams()));
        Assert.Equal(("Liver", "Sono"), (listed.Title, listed.ParaClinicReportTypeName));
        using var other = fx.Request((await fx.Office()).Id);
        Assert.Null(await other.Get<IParaClinicReportTemplateService>().GetTextAsync(template.Id));

        // Each lookup's ids must equal its enum's values cast to int, in the order Enum.GetValues
        // returns them.
        Assert.Equal(Enum.GetValues<LabNormalValueOperator>().Select(x => (int)x), scope.Get<ILabNormValueService>().GetOperators().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<ServiceDetailResultType>().Select(x => (int)x), scope.Get<IServiceDetailService>().GetResultTypes().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<SharedFolderType>().Select(x => (int)x), scope.Get<ISharedFolderService>().GetFolderTypes().Select(x => x.Id));
    }
}
