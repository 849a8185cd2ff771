/*
 * Tests settings a center keeps for itself, each through its service resolved from a request scope
 * for a fresh office made by fx.Office. The tests create, read and change records inside one
 * office. They check that unknown ids, duplicates and another office's records are refused with
 * BadRequestException. Lab norm labels are searched by title, and expertise codes and report
 * preparation days are held to one per expertise or per module. A department may link only service
 * groups of its own office.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterParaClinicReportSetting;
using VelraNo.Application.DTOs.Requests.DepartmentServiceDetailGroup;
using VelraNo.Application.DTOs.Requests.ExpertiseCustomCode;
using VelraNo.Application.DTOs.Requests.LaboratoryNormLabels;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A center's own settings: lab norm labels, expertise codes, report preparation days and the service groups of a department.
/// </summary>
[Collection("Clinics")]
public class CenterSettingsTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_centers_norm_labels_are_listed_found_by_title_renamed_and_deleted()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var labels = scope.Get<ILaboratoryNormLabelService>();

        // The second label is renamed from Kid to Child. The count stays at 2, and the select list
        // matches Adult by the fragment Adu.
        var adult = await labels.CreateAsync(new CreateLaboratoryNormLabelDto { Title = "Adult" });
        var child = await labels.CreateAsync(new CreateLaboratoryNormLabelDto { Title = "Kid" });
        await labels.UpdateAsync(new UpdateLaboratoryNormLabelDto { Id = child.Id, Title = "Child" });
        Assert.Equal(2, (await labels.GetAsync(new GetLaboratoryNormLabelParams { PageNumber = 1, PageSize = 10 })).Pagination.TotalCount);
        Assert.Equal(["Adult"], (await labels.GetSelectListAsync("Adu")).Select(x => x.Title));
        // After Adult is deleted only Child is listed, and deleting Adult again is refused.
        await labels.DeleteAsync(adult.Id);
        Assert.Equal(["Child"], (await labels.GetSelectListAsync(null)).Select(x => x.Title));
        await Assert.ThrowsAsync<BadRequestException>(() => labels.DeleteAsync(adult.Id));
        // A second office sees none of these labels and can't rename one.
        using var other = fx.Request((await fx.Office()).Id);
        Assert.Empty(await other.Get<ILaboratoryNormLabelService>().GetSelectListAsync(null));
        await Assert.ThrowsAsync<BadRequestException>(() => other.Get<ILaboratoryNormLabelService>().UpdateAsync(new UpdateLaboratoryNormLabelDto { Id = child.Id, Title = "X" }));
    }

    [Fact]
    public async Task An_expertise_gets_one_code_per_center_which_can_then_be_changed()
    {
        var office = await fx.Office();
        var expertise = await fx.SaveAsync(new Expertise { Title = "Cardiology" });
        using var scope = fx.Request(office.Id);
        var codes = scope.Get<IExpertiseCustomCodeService>();
        // An unknown expertise id is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => codes.AddAsync(new AddExpertiseCustomCodeDto { ExpertiseId = int.MaxValue, Code = "x" }));

        await codes.AddAsync(new AddExpertiseCustomCodeDto { ExpertiseId = expertise.Id, Code = "C1" });
        // A second code for the same expertise in this office is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => codes.AddAsync(new AddExpertiseCustomCodeDto { ExpertiseId = expertise.Id, Code = "C2" }));
        // The stored row is read to get the id that the update needs.
        var saved = await fx.Context(scope).ExpertiseCustomCodes.AsNoTracking().SingleAsync(x => x.ExpertiseId == expertise.Id);
        await codes.UpdateAsync(new UpdateExpertiseCustomCodeDto { Id = saved.Id, ExpertiseId = expertise.Id, Code = "C3" });
        // The update changes the code, and the row stays with the request's office.
        Assert.Equal(("C3", office.Id), (await fx.Context(scope).ExpertiseCustomCodes.AsNoTracking().SingleAsync(x => x.Id == saved.Id)) is var c ? (c.Code, c.OfficeId.Value) : default);
        await Assert.ThrowsAsync<BadRequestException>(() => codes.UpdateAsync(new UpdateExpertiseCustomCodeDto { Id = int.MaxValue, ExpertiseId = expertise.Id }));
    }

    [Fact]
    public async Task A_centers_report_preparation_days_are_kept_once_per_module()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var settings = scope.Get<ICenterParaClinicReportSettingService>();

        var setting = await settings.AddAsync(new AddCenterParaClinicReportSettingDto { OfficeId = office.Id, Module = SpecializedDoctorModules.Dental, NumberOfReportPreparationDay = 2 });
        // Dental is taken, so a second Dental add is refused, while Imaging counts as a module of
        // its own.
        await Assert.ThrowsAsync<BadRequestException>(() => settings.AddAsync(new AddCenterParaClinicReportSettingDto { OfficeId = office.Id, Module = SpecializedDoctorModules.Dental }));
        var other = await settings.AddAsync(new AddCenterParaClinicReportSettingDto { OfficeId = office.Id, Module = SpecializedDoctorModules.Imaging, NumberOfReportPreparationDay = 1 });
        // Changing the Dental row's days within its own module passes. Moving the Imaging row to
        // Dental is refused, as is an unknown id.
        await settings.UpdateAsync(new UpdateCenterParaClinicReportSettingDto { Id = setting.Id, OfficeId = office.Id, Module = SpecializedDoctorModules.Dental, NumberOfReportPreparationDay = 5 });
        await Assert.ThrowsAsync<BadRequestException>(() => settings.UpdateAsync(new UpdateCenterParaClinicReportSettingDto { Id = other.Id, OfficeId = office.Id, Module = SpecializedDoctorModules.Dental }));
        await Assert.ThrowsAsync<BadRequestException>(() => settings.UpdateAsync(new UpdateCenterParaClinicReportSettingDto { Id = int.MaxValue }));
        // The office lists both settings, whose days sort to 1 and 5.
        Assert.Equal([1, 5], (await settings.GetAsync(new BaseCenterDto(null, office.Id))).Select(x => x.NumberOfReportPreparationDay).Order());

        // After the delete one setting is left, and deleting the same one again is refused.
        await settings.DeleteAsync(other.Id);
        Assert.Single(await settings.GetAsync(new BaseCenterDto(null, office.Id)));
        await Assert.ThrowsAsync<BadRequestException>(() => settings.DeleteAsync(other.Id));
    }

    [Fact]
    public async Task A_department_takes_only_its_centers_service_groups_and_each_update_replaces_them()
    {
        var office = await fx.Office();
        // blood and urine belong to the office, while shared has no office.
        var department = await fx.SaveAsync(new Department { Title = "Lab", Type = DepartmentType.Laboratory, OfficeId = office.Id });
        var blood = await fx.SaveAsync(new ServiceDetailGroup { Name = "Blood", OfficeId = office.Id });
        var urine = await fx.SaveAsync(new ServiceDetailGroup { Name = "Urine", OfficeId = office.Id });
        var shared = await fx.SaveAsync(new ServiceDetailGroup { Name = "Shared" });
        using var scope = fx.Request(office.Id);
        var groups = scope.Get<IDepartmentServiceDetailGroupService>();
        // An unknown department, a group with no office and an unknown group id are all refused.
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateDepartmentServiceDetailGroupDto { DepartmentId = int.MaxValue, ServiceDetailGroupIds = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateDepartmentServiceDetailGroupDto { DepartmentId = department.Id, ServiceDetailGroupIds = [shared.Id] }));
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateDepartmentServiceDetailGroupDto { DepartmentId = department.Id, ServiceDetailGroupIds = [int.MaxValue] }));

        // The second update names blood again together with urine. The department ends with each
        // of the two groups once.
        await groups.UpdateAsync(new UpdateDepartmentServiceDetailGroupDto { DepartmentId = department.Id, ServiceDetailGroupIds = [blood.Id] });
        await groups.UpdateAsync(new UpdateDepartmentServiceDetailGroupDto { DepartmentId = department.Id, ServiceDetailGroupIds = [blood.Id, urine.Id] });
        var linked = (await groups.GetAsync(department.Id)).OrderBy(x => x.Name).ToList();
        Assert.Equal(["Blood", "Urine"], linked.Select(x => x.Name));

        // DeleteAsync takes a link row's id. Removing Blood's link leaves Urine's, and the same id
        // can't be deleted twice.
        await groups.DeleteAsync(linked[0].Id);
        Assert.Equal([urine.Id], (await groups.GetAsync(department.Id)).Select(x => x.ServiceDetailGroupId));
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(linked[0].Id));
    }
}
