/*
 * Checks what a visit records, each time through a service resolved from the fixture's scope. It
 * covers formula results worked out from a reception's other results, text laboratory labels and
 * normal values kept one row per group, image groups linked to a patient, a medical record change
 * log written field by field, a search of the para-clinic list by name or code, and the center's
 * tariff setting. Rows are saved through the shared fixture first. Random tags or int.MaxValue ids
 * keep the checks apart from other data in the same database.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MedicalRecords;
using VelraNo.Application.DTOs.Requests.OnlineConsultant;
using VelraNo.Application.DTOs.Requests.RelatedImage;
using VelraNo.Application.DTOs.Requests.TextLaboratory;
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Infrastructure.Services;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// What a visit records: formula results, text laboratory labels and normal values, related image groups,
/// the medical record's change log, the Tamin para-clinic list and the center's tariff switch.
/// </summary>
[Collection("Clinics")]
public class VisitRecordTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_formula_result_is_computed_from_the_receptions_other_results_once_all_are_there()
    {
        var office = await fx.Office();
        var a = await fx.SaveAsync(new ServiceDetail { Title = "A" });
        var b = await fx.SaveAsync(new ServiceDetail { Title = "B" });
        var f = await fx.SaveAsync(new ServiceDetail { Title = "F" });
        // The formula is a list of nodes read in Order: A, then *, then the constant 2, then +,
        // then B. With A = 3 and B = 4, the result is 3 * 2 + 4 = 10, as the first assert below
        // expects.
        await fx.SaveAsync(new ServiceDetailFormula { ServiceDetailId = f.Id, OfficeId = office.Id, Nodes = [new OperandNode { ServiceDetailId = a.Id, Order = 1 },
            new OperatorNode { Operator = "*", Order = 2 }, new ConstantNode { Value = 2, Order = 3 }, new OperatorNode { Operator = "+", Order = 4 }, new OperandNode { ServiceDetailId = b.Id, Order = 5 }] });
        var patient = await fx.Patient();
        // Builds a done service of one count with an optional numeric result, linked to the
        // office's center service detail for the given service detail.
        DoneService Done(ServiceDetail detail, decimal? result) => new() { Count = 1, NumericResult = result, CenterServiceDetail = new CenterServiceDetail { ServiceDetailId = detail.Id, OfficeId = office.Id } };
        // The full reception has results for A and B, plus the formula service F with no result of
        // its own. The half reception has no B, so its formula cannot be worked out.
        var full = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now, DoneServices = [Done(a, 3), Done(b, 4), Done(f, null)] });
        var half = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now, DoneServices = [Done(a, 3), Done(f, null)] });
        using var scope = fx.Request(office.Id);
        var formulas = scope.Get<IServiceDetailFormulaService>();

        // DoneServices.Last() is F's done service, and its result is computed from the same
        // reception's A and B.
        Assert.Equal(10m, await formulas.CalculateAsync(full.DoneServices.Last().Id));
        Assert.Null(await formulas.CalculateAsync(half.DoneServices.Last().Id));
        // A's done service has no formula, so nothing is computed; an unknown id also gives null
        // rather than an error.
        Assert.Null(await formulas.CalculateAsync(full.DoneServices.First().Id));
        Assert.Null(await formulas.CalculateAsync(int.MaxValue));
    }

    [Fact]
    public async Task A_text_laboratory_groups_labels_and_normal_values_are_made_once_and_then_updated()
    {
        var group = await fx.SaveAsync(new TextLaboratoryGroup { Title = "Urine", Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Lab" } } });
        using var scope = fx.Request(null);
        var service = scope.Get<ITextLaboratoryService>();

        // The labels are set twice. The test then expects the second label to win and only one
        // normal value row per group, so a repeated call updates the existing row instead of
        // adding a new one.
        await service.UpdateTextLaboratoryLabelsAsync(new TextLaboratoryGroupLabelDto { LaboratoryGroupId = group.Id, Parameter1Label = "pH" });
        await service.UpdateTextLaboratoryLabelsAsync(new TextLaboratoryGroupLabelDto { LaboratoryGroupId = group.Id, Parameter1Label = "Color" });
        await service.UpdateTextLaboratoryNormalValuesAsync(new TextLaboratoryGroupNormalValueDto { LaboratoryGroupId = group.Id, Parameter1Min = "4" });
        await service.UpdateTextLaboratoryNormalValuesAsync(new TextLaboratoryGroupNormalValueDto { LaboratoryGroupId = group.Id, Parameter1Min = "5", Parameter1Max = "8" });
        Assert.Equal("Color", (await service.GetTextLaboratoryLabelsAsync(group.Id)).Parameter1Label);
        Assert.Equal(("5", "8"), (await service.GetTextLaboratoryNormalValuesAsync(group.Id)) is var n ? (n.Parameter1Min, n.Parameter1Max) : default);
        Assert.Equal(1, await fx.Context(scope).TextLaboratoryNormalValue.CountAsync(x => x.LaboratoryGroupId == group.Id));
    }

    [Fact]
    public async Task A_related_image_group_needs_a_known_patient_and_its_images_are_listed()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Skin" } });
        var gallery = await fx.SaveAsync(new Gallery { PatientId = patient.Id, OfficeId = office.Id, ImageType = new GalleryImageType { Title = "Face" }, FileName = "a.jpg" });
        using var scope = fx.Request(office.Id);
        var service = scope.Get<IRelatedImageService>();

        // A patient id that no row has is rejected before a group is made.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddRelatedImageWithGroupAsync(new AddRelatedImageWithGroupDto { OfficeId = office.Id, DoctorId = doctor.Id, PatientId = int.MaxValue, Name = "x" }));
        await service.AddRelatedImageWithGroupAsync(new AddRelatedImageWithGroupDto { OfficeId = office.Id, DoctorId = doctor.Id, PatientId = patient.Id, Name = "Before and after" });
        // SingleAsync also proves that exactly one group was made, even though two adds were
        // attempted.
        var group = await fx.Context(scope).RelatedImageGroups.SingleAsync(x => x.PatientId == patient.Id);
        Assert.Equal(("Before and after", doctor.Id), (group.Name, group.DoctorId));
        await service.AddAsync(new AddRelatedImageDto { GroupId = group.Id, GalleryId = [gallery.Id] });
        Assert.Equal([gallery.Id], (await service.GetRelatedImagesAsync(group.Id)).Select(x => x.GalleryId));
        // Reading the images of an unknown group fails, rather than giving an empty list.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetRelatedImagesAsync(int.MaxValue));
    }

    [Fact]
    public async Task A_medical_records_changes_are_logged_field_by_field()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now,
            DoneServices = [new DoneService { Count = 1, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, OfficeId = office.Id } }] });
        var doneService = reception.DoneServices.Single().Id;
        using var scope = fx.Request(office.Id);
        // The cast is to the concrete service, because TrackChangesAsync is called on it directly.
        var service = (MedicalRecordService)scope.Get<IMedicalRecordService>();
        // Builds a record for the reception whose single done service carries the given approved
        // amount.
        ApprovedReceptionByMedicalReportDto Record(bool approved, long? amount) => new() { ReceptionId = reception.Id, IsApproved = approved,
            DoneServices = [new() { Id = doneService, ApprovedInsuranceAmount = amount, Comment = "ok" }] };

        // The first argument is the new state and the second the old one. Identical records should
        // log nothing, so only the second call adds logs: IsApproved goes from False to True and
        // the amount goes from 100 to 150.
        await service.TrackChangesAsync(Record(false, 100), Record(false, 100), patient.UserId);
        await service.TrackChangesAsync(Record(true, 150), Record(false, 100), patient.UserId);
        var logs = await fx.Context(scope).MedicalRecordLogs.Where(x => x.ReceptionId == reception.Id).OrderBy(x => x.PropertyName).ToListAsync();
        // The logs are sorted by property name, so ApprovedInsuranceAmount comes before
        // IsApproved. Each log stores its old and new values as text.
        Assert.Equal([("ApprovedInsuranceAmount", "100", "150"), ("IsApproved", "False", "True")], logs.Select(x => (x.PropertyName, x.OldValue, x.NewValue)));
        Assert.All(logs, x => Assert.Equal(office.Id, x.OfficeId));
    }

    [Fact]
    public async Task The_tamin_para_clinics_are_searched_by_name_or_code_a_consultation_cannot_be_paid_and_the_center_uses_tariffs()
    {
        // The tag keeps the service name and code unique, so each search can expect zero or one
        // match.
        var tag = Guid.NewGuid().ToString("N")[..8];
        await fx.SaveAsync(new TaminParaClinic { SrvId = "1", SrvName = "Sono " + tag, SrvCode = "C" + tag, WsSrvCode = "W", SrvType = "T" });
        using var scope = fx.Request((await fx.Office()).Id);
        var service = scope.Get<IParaClinicsService>();

        // The search on MagicParameter ignores case: "sono" matches the stored "Sono". The second
        // search matches the same row by its code.
        Assert.Equal("Sono " + tag, Assert.Single((await service.GetTaminParaClinicsAsync(new SearchTaminParaClinicsParams { MagicParameter = "sono " + tag, PageNumber = 1, PageSize = 10 })).List).SrvName);
        Assert.Single((await service.GetTaminParaClinicsAsync(new SearchTaminParaClinicsParams { MagicParameter = "C" + tag, PageNumber = 1, PageSize = 10 })).List);
        // SrvName "x" + tag matches no row, so the list is empty.
        Assert.Empty((await service.GetTaminParaClinicsAsync(new SearchTaminParaClinicsParams { SrvName = "x" + tag, PageNumber = 1, PageSize = 10 })).List);

        // A payment request with no data is rejected with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IOnlineConsultantService>().PayOnlineConsultantMessageAsync(new PayOnlineConsultantDto()));

        var settings = scope.Get<ICenterSettingService>();
        Assert.True(await settings.IsCenterUseTariffAsync());
        await settings.ValidateIsCenterUseTariffAsync();
        // AddCenterSettingAsync is called with 0, and afterwards GetCenterSetting is expected to
        // return a setting.
        await settings.AddCenterSettingAsync(0);
        Assert.NotNull(settings.GetCenterSetting());
    }
}
