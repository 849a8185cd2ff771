/*
 * Covers the smaller clinic services, one test each, against rows saved through the fixture and
 * services taken from a request scope of a new office. Most tests follow the same order: unknown
 * ids are refused first, then rows are added, edited and read back through filters, and finally
 * deleted. A second delete is expected to throw. Several checks assert exact lists, which holds
 * only because the office, patient or doctor is created fresh inside the test. Names in the shared
 * catalogue get a Guid tag so that searches find just this test's row.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DentalStatus;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoCategory;
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.DTOs.Requests.ReasonForReference;
using VelraNo.Application.DTOs.Requests.RelatedImage;
using VelraNo.Application.DTOs.Requests.ServiceDetailLabNormValues;
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Laboratory;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The remaining jobs: para-clinic reports, dental statuses, a group's drugs, related images, health categories and answers,
/// lab norm values, the active switches, the type lists, the units and the para-clinic catalogue.
/// </summary>
[Collection("Clinics")]
public class RemainingJobsTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_para_clinic_report_is_written_once_per_service_of_its_centers_type_found_edited_and_deleted()
    {
        var office = await fx.Office();
        var user = await fx.User();
        var patient = await fx.Patient();
        // The reception carries one done service for a Sono detail of this office. Its saved id is
        // the done service the report is written against.
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now,
            DoneServices = [new DoneService { Count = 1, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Sono" }, OfficeId = office.Id } }] });
        var doneService = reception.DoneServices.Single().Id;
        // The report type belongs to the same office as the reception's service.
        var type = await fx.SaveAsync(new ParaClinicReportType { Name = "Sono", OfficeId = office.Id });
        using var scope = fx.Request(office.Id, user.Id);
        var reports = scope.Get<IParaClinicReportService>();
        // Both an unknown done service and an unknown report type are refused before a report is
        // added.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.AddAsync(new AddParaClinicReportDto { DoneServiceId = int.MaxValue, ReportType = type.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => reports.AddAsync(new AddParaClinicReportDto { DoneServiceId = doneService, ReportType = int.MaxValue }));

        var report = await reports.AddAsync(new AddParaClinicReportDto { DoneServiceId = doneService, ReportType = type.Id, Text = "draft" });
        // The creator is expected to be the user of the request scope.
        Assert.Equal(user.Id, report.CreatorId);
        // A second report for the same done service is refused, so each done service has at most
        // one report.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.AddAsync(new AddParaClinicReportDto { DoneServiceId = doneService, ReportType = type.Id }));
        await reports.UpdateAsync(new UpdateParaClinicReportDto { Id = report.Id, ReportType = type.Id, Text = "final" });
        // The list is paged, so a page number and size must be given. The compared fields check
        // that reception, patient, type and creator are filled from related rows, with full names
        // built as first name, a space, then last name.
        var listed = Assert.Single((await reports.GetAsync(new GetParaClinicReportParams { PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal(("final", reception.Id, patient.User.FirstName + " " + patient.User.LastName, "Sono", user.FirstName + " " + user.LastName), (listed.Text, listed.DoneServiceReceptionId, listed.PatientFullName, listed.ParaClinicReportTypeName, listed.CreatorFullName));
        // Filtering by a different reception id gives an empty list, so the reception filter
        // narrows the result.
        Assert.Empty((await reports.GetAsync(new GetParaClinicReportParams { ReceptionId = reception.Id + 1, PageNumber = 1, PageSize = 10 })).List);
        await Assert.ThrowsAsync<BadRequestException>(() => reports.UpdateAsync(new UpdateParaClinicReportDto { Id = int.MaxValue, ReportType = type.Id }));

        await reports.DeleteAsync(report.Id);
        Assert.Empty((await reports.GetAsync(new GetParaClinicReportParams { PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List);
        // Deleting the same report again must throw.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.DeleteAsync(report.Id));
    }

    [Fact]
    public async Task A_centers_dental_statuses_are_filtered_edited_and_deleted()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        using var scope = fx.Request(office.Id);
        var statuses = scope.Get<IDentalStatusService>();
        // Tooth 1 starts as Decayed and tooth 2 as Filled, both for the same new patient.
        var first = await statuses.AdAsync(new AddDentalStatusDto { PatientId = patient.Id, ToothType = ToothType.Permanent, Status = DentalStatusType.Decayed, ToothNumber = '1' });
        await statuses.AdAsync(new AddDentalStatusDto { PatientId = patient.Id, ToothType = ToothType.Permanent, Status = DentalStatusType.Filled, ToothNumber = '2' });

        // Changing tooth 1 to Filled makes both teeth match the Filled filter read next.
        await statuses.UpdateAsync(new UpdateDentalStatusDto { Id = first.Id, PatientId = patient.Id, ToothType = ToothType.Permanent, Status = DentalStatusType.Filled, ToothNumber = '1', Comment = "done" });
        Assert.Equal(['1', '2'], (await statuses.GetAsync(new GetDentalStatusParams { PatientId = patient.Id, Status = DentalStatusType.Filled })).Select(x => x.ToothNumber.Value).Order());
        await Assert.ThrowsAsync<BadRequestException>(() => statuses.UpdateAsync(new UpdateDentalStatusDto { Id = int.MaxValue }));
        await statuses.DeleteAsync(first.Id);
        // With no status filter, only tooth 2 is left once tooth 1 is deleted.
        Assert.Single(await statuses.GetAsync(new GetDentalStatusParams { PatientId = patient.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => statuses.DeleteAsync(first.Id));
    }

    [Fact]
    public async Task A_groups_drugs_replace_the_earlier_ones_and_related_images_are_removed()
    {
        // A new doctor keeps the count of listed drug items below to this test's own adds.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });
        using var scope = fx.Request(null);
        var drugs = scope.Get<IPrescribeGroupDrugService>();
        // Each drug gets a fresh ten-character national number cut from a Guid, so no two drugs
        // share one.
        SalamatDrugRepoDto Drug(string name) => new() { Fullname = name, Format = "TAB", Nationalnumber = Guid.NewGuid().ToString("N")[..10], Genericcode = "g" };

        await drugs.AddAsync(new CreatePrescribeGroupDrugDto { DoctorId = doctor.Id, Drugs = [Drug("Aspirin")] });
        await drugs.AddAsync(new CreatePrescribeGroupDrugDto { DoctorId = doctor.Id, Drugs = [Drug("Codeine"), Drug("Zinc")] });
        // Two items are expected for the doctor after an add of one drug followed by an add of
        // two.
        Assert.Equal(2, (await drugs.GetAsync(doctor.Id, null, null)).Count());

        var office = await fx.Office();
        var patient = await fx.Patient();
        var group = await fx.SaveAsync(new RelatedImageGroup { Name = "Before", DoctorId = doctor.Id, PatientId = patient.Id });
        var image = await fx.SaveAsync(new RelatedImage { GroupId = group.Id, Gallery = new Gallery { PatientId = patient.Id, OfficeId = office.Id, ImageType = new GalleryImageType { Title = "Face" } } });
        var images = scope.Get<IRelatedImageService>();
        // An empty id list and a list holding an unknown id are both refused.
        await Assert.ThrowsAsync<BadRequestException>(() => images.DeleteAsync(new DeleteRelatedImageDto { Ids = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => images.DeleteAsync(new DeleteRelatedImageDto { Ids = [int.MaxValue] }));
        // The same id given twice is accepted, and afterwards the group lists no images.
        await images.DeleteAsync(new DeleteRelatedImageDto { Ids = [image.Id, image.Id] });
        Assert.Empty(await images.GetRelatedImagesAsync(group.Id));
    }

    [Fact]
    public async Task A_centers_health_categories_are_kept_and_a_patients_answers_are_read_per_service()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        using var scope = fx.Request(office.Id);
        var categories = scope.Get<IGeneralHealthInfoCategoryService>();

        var category = await categories.CreateAsync(new CreateGeneralHealthInfoCategoryDto { Name = "History" });
        await categories.UpdateAsync(new UpdateGeneralHealthInfoCategoryDto { Id = category.Id, Name = "Past history" });
        // The office is new, so its category list holds only this category, under its new name.
        Assert.Equal(["Past history"], (await categories.GetAsync()).Select(x => x.Name));
        await Assert.ThrowsAsync<BadRequestException>(() => categories.UpdateAsync(new UpdateGeneralHealthInfoCategoryDto { Id = int.MaxValue, Name = "x" }));

        var attribute = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Smoker", OfficeId = office.Id });
        // The answer is saved directly, tying a checked attribute to the patient and the category.
        await fx.SaveAsync(new GeneralHealthInformation { OfficeId = office.Id, PatientId = patient.Id, AttributeId = attribute.Id, GeneralHealthInfoCategoryId = category.Id, Checked = true });
        // The answer is read back by patient and category through the health info service of the
        // same scope.
        var answer = Assert.Single(await scope.Get<IGeneralHealthInfoService>().GetAsync(new GetGeneralHealthInfoParams { PatientId = patient.Id, CategoryId = category.Id }));
        Assert.Equal((attribute.Id, true), (answer.AttributeId, answer.Checked));

        // A category that has an answer saved against it cannot be deleted.
        await Assert.ThrowsAsync<BadRequestException>(() => categories.DeleteAsync(category.Id));
        using var next = fx.Request(office.Id);
        categories = next.Get<IGeneralHealthInfoCategoryService>();
        var spare = await categories.CreateAsync(new CreateGeneralHealthInfoCategoryDto { Name = "Spare" });
        await categories.DeleteAsync(spare.Id);
        // Deleting the unused category works once, and a second delete throws.
        await Assert.ThrowsAsync<BadRequestException>(() => categories.DeleteAsync(spare.Id));
    }

    [Fact]
    public async Task A_centers_norm_values_of_a_service_are_replaced_as_a_whole_and_need_its_own_service_and_labels()
    {
        var office = await fx.Office();
        var service = await fx.SaveAsync(new ServiceDetail { Title = "FBS", OfficeId = office.Id });
        // A same-named detail saved without this office. Updating norm values for it is refused
        // below.
        var foreign = await fx.SaveAsync(new ServiceDetail { Title = "FBS" });
        var label = await fx.SaveAsync(new LaboratoryNormLabel { Title = "Adult", OfficeId = office.Id });
        using var scope = fx.Request(office.Id);
        var norms = scope.Get<ILabNormValueService>();
        // Each norm uses the office's Adult label, a maximum of 100 and a minimum age of 18. Only
        // the minimum value differs between them.
        LabNormValueItem Norm(decimal min) => new() { LabelId = label.Id, MinValue = min, MaxValue = 100, Age = new() { Min = 18 } };
        await Assert.ThrowsAsync<BadRequestException>(() => norms.UpdateAsync(new UpdateLabNormValueDto { ServiceDetailId = foreign.Id, NormValues = [] }));
        // A norm whose label id is unknown is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => norms.UpdateAsync(new UpdateLabNormValueDto { ServiceDetailId = service.Id, NormValues = [new() { LabelId = int.MaxValue }] }));

        await norms.UpdateAsync(new UpdateLabNormValueDto { ServiceDetailId = service.Id, NormValues = [Norm(60), Norm(65)] });
        await norms.UpdateAsync(new UpdateLabNormValueDto { ServiceDetailId = service.Id, NormValues = [Norm(70)] });
        // The second update, holding only the norm with minimum 70, replaces the two norms from
        // the first. One norm with minimum 70 is therefore left.
        var norm = Assert.Single(await norms.GetAsync(service.Id, null));
        Assert.Equal(("Adult", 70m, 18), (norm.LabelName, norm.MinValue.Value, norm.Age.Min.Value));
    }

    [Fact]
    public async Task The_active_switches_the_type_lists_the_units_and_the_para_clinic_catalogue_answer()
    {
        var office = await fx.Office();
        // The tariff and the contract start active and end a year ahead. The contract points at
        // the tariff as its main tariff.
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Switch", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true });
        var contract = await fx.SaveAsync(new InsuranceContract { Title = "Switch", OfficeId = office.Id, MainCenterTariffId = tariff.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true });
        var unit = await fx.SaveAsync(new ServiceDetailUnit { Name = "mg/dl", OfficeId = office.Id });
        await fx.SaveAsync(new ServiceDetailUnit { Name = "gone", OfficeId = office.Id, IsDelete = true });
        // An eight-character tag keeps the catalogue entry's name and national code unique to this
        // test.
        var tag = Guid.NewGuid().ToString("N")[..8];
        await fx.SaveAsync(new ParaClinics { Name = "Sonography " + tag, NationalCode = "N" + tag, ServiceType = "Imaging" });
        using var scope = fx.Request(office.Id, (await fx.User()).Id);

        await scope.Get<ICenterTariffService>().ToggleActiveAsync(tariff.Id);
        await scope.Get<IInsuranceContractService>().ToggleActiveAsync(contract.Id);
        // Each toggle is expected to turn an active row inactive. The rows are reread with
        // AsNoTracking, so the check sees the stored value rather than an entity already tracked
        // by the context.
        Assert.False((await fx.Context(scope).CenterTariffs.AsNoTracking().SingleAsync(x => x.Id == tariff.Id)).IsActive);
        Assert.False((await fx.Context(scope).InsuranceContracts.AsNoTracking().SingleAsync(x => x.Id == contract.Id)).IsActive);
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<ICenterTariffService>().ToggleActiveAsync(int.MaxValue));

        // Each type list is expected to give one id per enum member, as its int value, in the
        // enum's order.
        Assert.Equal(Enum.GetValues<DepartmentType>().Select(x => (int)x), scope.Get<IDepartmentService>().GetTypes().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<ServiceResultType>().Select(x => (int)x), scope.Get<IServiceResultService>().GetTypes().Select(x => x.Id));
        // The unit marked IsDelete is left out, so only mg/dl is listed for this new office.
        Assert.Equal([unit.Id], (await scope.Get<IServiceDetailUnitService>().GetSelectListAsync()).Select(x => x.Id));
        // The search text is given in lower case and is still expected to find the capitalised
        // name.
        Assert.Equal(["Sonography " + tag], (await scope.Get<IParaClinicsService>().GetAsync(new SearchParaClinicsParameters { MagicParameter = "sonography " + tag, PageNumber = 1, PageSize = 10 })).List.Select(x => x.Name));
        // The national code filter finds the entry on its own.
        Assert.Single((await scope.Get<IParaClinicsService>().GetAsync(new SearchParaClinicsParameters { NationalCode = "N" + tag, PageNumber = 1, PageSize = 10 })).List);
    }
}
