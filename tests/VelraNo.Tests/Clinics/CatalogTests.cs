/*
 * Each test builds the rows it needs through the shared fixture, opens a request scope with
 * fx.Request, resolves a catalogue service from it and drives that service through add, edit,
 * list, lookup and delete. Bad ids and rows still in use are expected to end in a
 * BadRequestException. Rows that put a record in use, such as a center service detail pointing at
 * a fund or a patient holding an interest, are saved directly with fx.SaveAsync. int.MaxValue is
 * used throughout as an id expected to match no row, and a short random tag keeps titles apart so
 * searches match only this test's rows.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.BodyOrgan;
using VelraNo.Application.DTOs.Requests.InsuranceFunds;
using VelraNo.Application.DTOs.Requests.InsuranceFundsSubsidy;
using VelraNo.Application.DTOs.Requests.Interests;
using VelraNo.Application.DTOs.Requests.ParaClinicReportType;
using VelraNo.Application.DTOs.Requests.ServiceDetailGroup;
using VelraNo.Application.DTOs.Requests.ServiceResult;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// The catalogues a center keeps: insurance funds and their subsidies, interests, body organs, service groups,
/// ready results and para-clinic report types, and the supplementary insurers.
/// </summary>
[Collection("Clinics")]
public class CatalogTests(ClinicsFixture fx)
{
    /// <summary>
    /// An insurer's fund must name an existing insurer, and a fund's subsidy must name an existing
    /// fund. A fund that a center service detail points at is refused on delete, while a subsidy
    /// and an unused fund are deleted once and refused the second time.
    /// </summary>
    [Fact]
    public async Task An_insurers_funds_and_a_funds_subsidies_are_added_listed_edited_and_deleted()
    {
        // The id is drawn from 100000 up to int.MaxValue - 1, so insurance.Id - 1 in the next
        // check stays positive and is expected to match no insurer; an id of 250000, for example,
        // makes the refused add point at 249999.
        var insurance = await fx.SaveAsync(new Insurance { Id = Random.Shared.Next(100_000, int.MaxValue), Name = "Funds", CenterCode = "5" });
        using var scope = fx.Request(null);
        var funds = scope.Get<IInsuranceFundsService>();
        await Assert.ThrowsAsync<BadRequestException>(() => funds.AddAsync(new AddInsuranceFundDto { Name = "x", InsuranceId = insurance.Id - 1 }));

        var fund = await funds.AddAsync(new AddInsuranceFundDto { Name = "Civil", InsuranceId = insurance.Id });
        await funds.UpdateAsync(new UpdateInsuranceFundDto { Id = fund.Id, Name = "Civil servants" });
        // Assert.Single fails unless the insurer has exactly one fund, and the always-matching is
        // var f pattern lets the fund's name and the insurer's name be compared as one tuple; the
        // edit above sent no InsuranceId, yet the fund still lists under the same insurer.
        Assert.Equal(("Civil servants", "Funds"), Assert.Single(await funds.GetAsync(insurance.Id)) is var f ? (f.Name, f.InsuranceName) : default);
        // IsExistAsync is checked both ways: the new fund's id answers true and int.MaxValue
        // answers false.
        Assert.Equal((true, false), (await funds.IsExistAsync(fund.Id), await funds.IsExistAsync(int.MaxValue)));
        await Assert.ThrowsAsync<BadRequestException>(() => funds.UpdateAsync(new UpdateInsuranceFundDto { Id = int.MaxValue }));

        var subsidies = scope.Get<IInsuranceFundsSubsidyService>();
        await Assert.ThrowsAsync<BadRequestException>(() => subsidies.AddAsync(new AddInsuranceFundsSubsidyDto { Name = "x", InsuranceFundsId = int.MaxValue }));
        // SubsidyPercent goes from 10 at the add to 20 at the edit, and the single subsidy listed
        // under the fund must carry 20.
        var subsidy = await subsidies.AddAsync(new AddInsuranceFundsSubsidyDto { Name = "Veterans", InsuranceFundsId = fund.Id, SubsidyPercent = 10 });
        await subsidies.UpdateAsync(new UpdateInsuranceFundsSubsidyDto { Id = subsidy.Id, Name = "Veterans", InsuranceFundsId = fund.Id, SubsidyPercent = 20 });
        Assert.Equal(20, Assert.Single(await subsidies.GetAsync(fund.Id)).SubsidyPercent);
        await Assert.ThrowsAsync<BadRequestException>(() => subsidies.UpdateAsync(new UpdateInsuranceFundsSubsidyDto { Id = int.MaxValue }));

        // This detail is saved straight to the store with the fund's id, so the fund counts as in
        // use and the delete right after must be refused.
        await fx.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Uses fund" }, InsuranceFundsId = fund.Id });
        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IInsuranceFundsService>().DeleteAsync(fund.Id));
        // The remaining calls resolve their services from a second scope opened the same way.
        using var next = fx.Request(null);
        await next.Get<IInsuranceFundsSubsidyService>().DeleteAsync(subsidy.Id);
        Assert.Empty(await next.Get<IInsuranceFundsSubsidyService>().GetAsync(fund.Id));
        // Deleting the same subsidy a second time is refused rather than ignored.
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IInsuranceFundsSubsidyService>().DeleteAsync(subsidy.Id));
        // A fund that no service detail points at can be deleted, and deleting it again is
        // refused.
        var unused = await next.Get<IInsuranceFundsService>().AddAsync(new AddInsuranceFundDto { Name = "Spare", InsuranceId = insurance.Id });
        await next.Get<IInsuranceFundsService>().DeleteAsync(unused.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IInsuranceFundsService>().DeleteAsync(unused.Id));
    }

    /// <summary>
    /// One interest is added, found by the tag in its title, renamed, and then refused on delete
    /// once a patient row links to it, while a second, unlinked interest is deleted; the marital
    /// status and supplementary insurance lookups are checked at the end.
    /// </summary>
    [Fact]
    public async Task An_interest_is_found_by_title_and_kept_while_a_patient_has_it_and_the_status_lookups_answer()
    {
        // The first eight hex digits of a new GUID are appended to the titles below, so each title
        // search finds only the rows made by this run of the test.
        var tag = Guid.NewGuid().ToString("N")[..8];
        var status = await fx.SaveAsync(new MaritalStatus { Title = "Married", Comment = "" });
        var supplementary = await fx.SaveAsync(new SupplementaryInsurance { Title = "Dana " + tag });
        var office = await fx.Office();
        // The insurer gets an active contract with this office that ends a year from today and
        // carries its own main tariff for the office; the select-list checks further down run with
        // this contract in place.
        await fx.SaveAsync(new SupplementaryInsuranceContract { Title = "Active", OfficeId = office.Id, SupplementaryInsuranceId = supplementary.Id, IsActive = true, EndDate = DateTime.Today.AddYears(1),
            MainCenterTariff = new CenterTariff { Title = "T", OfficeId = office.Id } });
        using var scope = fx.Request(office.Id);
        var interests = scope.Get<IInterestsService>();

        await interests.AddAsync(new AddInterestDto { Title = "Swimming " + tag });
        // GetAsync(tag) matches part of a title, since the stored title is "Swimming " followed by
        // the tag.
        var interest = Assert.Single(await interests.GetAsync(tag));
        await interests.UpdateAsync(new UpdateInterestDto { Id = interest.Id, Title = "Diving " + tag });
        Assert.Equal("Diving " + tag, Assert.Single(await interests.GetAsync(tag)).Title);
        await Assert.ThrowsAsync<BadRequestException>(() => interests.UpdateAsync(new UpdateInterestDto { Id = int.MaxValue }));
        // Linking the interest to a patient is what makes the delete below fail.
        await fx.SaveAsync(new PatientInterests { InterestsId = interest.Id, PatientId = (await fx.Patient()).Id });
        await Assert.ThrowsAsync<BadRequestException>(() => interests.DeleteAsync(interest.Id));
        await interests.AddAsync(new AddInterestDto { Title = "Chess " + tag });
        // The second interest is looked up by its full title to get its id.
        await interests.DeleteAsync((await interests.GetAsync("Chess " + tag)).Single().Id);
        Assert.Empty(await interests.GetAsync("Chess " + tag));
        await Assert.ThrowsAsync<BadRequestException>(() => interests.DeleteAsync(int.MaxValue));

        Assert.Equal((true, false), (await scope.Get<IMaritalStatusService>().IsExistAsync(status.Id), await scope.Get<IMaritalStatusService>().IsExistAsync(int.MaxValue)));
        var supplementaries = scope.Get<ISupplementaryInsuranceService>();
        // GetAsync lists every supplementary insurer, so only containment is checked here, while
        // the tag search in the select list must return exactly this insurer.
        Assert.Contains(await supplementaries.GetAsync(), x => x.Id == supplementary.Id && x.Title == "Dana " + tag);
        Assert.Equal([supplementary.Id], (await supplementaries.GetSelectListAsync(tag)).Select(x => x.Id));
        // Passing supplementary.Id + 1 as the second argument turns the same tag search into an
        // empty list.
        Assert.Empty(await supplementaries.GetSelectListAsync(tag, supplementary.Id + 1));
        Assert.Equal((true, false), (await supplementaries.IsExistAsync(supplementary.Id), await supplementaries.IsExistAsync(int.MaxValue)));
    }

    /// <summary>
    /// Body organs of a center nest under a parent, and an organ cannot be its own parent. Only
    /// root organs come back from GetAsync. An organ that a done service points at is kept, while
    /// an unused parent is deleted.
    /// </summary>
    [Fact]
    public async Task A_centers_body_organs_form_a_tree_and_an_organ_in_use_is_kept()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var organs = scope.Get<IBodyOrganService>();
        // A ParentId of int.MaxValue matches no organ, so the add is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => organs.AddAsync(new AddBodyOrganDto { Name = "x", ParentId = int.MaxValue }));

        var leg = await organs.AddAsync(new AddBodyOrganDto { Name = "Leg" });
        var knee = await organs.AddAsync(new AddBodyOrganDto { Name = "Knee", ParentId = leg.Id });
        await organs.UpdateAsync(new UpdateBodyOrganDto { Id = knee.Id, Name = "Left knee", ParentId = leg.Id });
        // Setting the knee's ParentId to its own id is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => organs.UpdateAsync(new UpdateBodyOrganDto { Id = knee.Id, Name = "x", ParentId = knee.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => organs.UpdateAsync(new UpdateBodyOrganDto { Id = int.MaxValue, Name = "x" }));
        // Left knee sits under Leg and is absent from this top-level list.
        Assert.Equal(["Leg"], (await organs.GetAsync()).Select(x => x.Name));
        // The rename is read back with AsNoTracking from the scope's context, so the stored value
        // is checked and not a tracked copy.
        Assert.Equal("Left knee", (await fx.Context(scope).BodyOrgans.AsNoTracking().SingleAsync(x => x.Id == knee.Id)).Name);

        var used = await organs.AddAsync(new AddBodyOrganDto { Name = "Back" });
        var patient = await fx.Patient();
        // The done service, its reception and its center service detail are saved in one graph to
        // give Back a use; with that link in place, its delete is refused.
        await fx.SaveAsync(new DoneServiceBodyOrgan { BodyOrganId = used.Id, DoneService = new DoneService { Count = 1,
            Reception = new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now },
            CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Massage" }, OfficeId = office.Id } } });
        await Assert.ThrowsAsync<BadRequestException>(() => organs.DeleteAsync(used.Id));
        // Leg still has Left knee under it, yet its delete succeeds, and afterwards Back is the
        // only organ listed.
        await organs.DeleteAsync(leg.Id);
        Assert.Equal(["Back"], (await organs.GetAsync()).Select(x => x.Name));
    }

    /// <summary>
    /// An organ created in another office's scope may not serve as a parent, neither for a new
    /// organ nor for an existing one moved under it.
    /// </summary>
    [Fact]
    public async Task A_body_organ_is_not_added_or_moved_under_an_organ_of_another_center()
    {
        BodyOrgan foreign;
        // This scope is disposed once Arm is saved, before the scope used for the rest of the test
        // opens.
        using (var other = fx.Request((await fx.Office()).Id))
            foreign = await other.Get<IBodyOrganService>().AddAsync(new AddBodyOrganDto { Name = "Arm" });
        using var scope = fx.Request((await fx.Office()).Id);
        var organs = scope.Get<IBodyOrganService>();
        var hand = await organs.AddAsync(new AddBodyOrganDto { Name = "Hand" });

        // Arm exists, so this refusal comes from it belonging to another office and not from a
        // missing id.
        await Assert.ThrowsAsync<BadRequestException>(() => organs.AddAsync(new AddBodyOrganDto { Name = "Finger", ParentId = foreign.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => organs.UpdateAsync(new UpdateBodyOrganDto { Id = hand.Id, Name = "Hand", ParentId = foreign.Id }));
    }

    /// <summary>
    /// Service groups of a center nest under one another and are filtered by name or by department
    /// in the select list. A group with a child group is refused on delete, while an empty one is
    /// deleted once.
    /// </summary>
    [Fact]
    public async Task A_centers_service_groups_nest_and_a_group_with_services_or_children_is_kept()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var groups = scope.Get<IServiceDetailGroupService>();
        // A ParentId of int.MaxValue matches no group, so creating under it is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => groups.CreateAsync(new CreateServiceDetailGroupDto { Name = "x", ParentId = int.MaxValue }));

        var tag = Guid.NewGuid().ToString("N")[..8];
        var lab = await groups.CreateAsync(new CreateServiceDetailGroupDto { Name = "Lab " + tag, Order = 1 });
        var blood = await groups.CreateAsync(new CreateServiceDetailGroupDto { Name = "Blood", ParentId = lab.Id, Order = 2 });
        await groups.UpdateAsync(new UpdateServiceDetailGroupDto { Id = blood.Id, Name = "Hematology", ParentId = lab.Id, Order = 2 });
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateServiceDetailGroupDto { Id = int.MaxValue, Name = "x" }));
        Assert.Contains(await groups.GetAsync(), x => x.Id == blood.Id && x.Name == "Hematology" && x.OfficeId == office.Id);
        // With a null second argument the select list filters by name alone; only Lab carries the
        // tag, so Hematology under it is left out.
        Assert.Equal([lab.Id], (await groups.GetSelectListAsync(tag, null)).Select(x => x.Id));

        var department = await fx.SaveAsync(new VelraNo.Domain.Entities.Departments.Department { Title = "Lab", Type = DepartmentType.Laboratory, OfficeId = office.Id });
        // Linking Hematology to a laboratory department of this office makes the department filter
        // return it and nothing else.
        await fx.SaveAsync(new DepartmentServiceDetailGroup { DepartmentId = department.Id, ServiceDetailGroupId = blood.Id, OfficeId = office.Id });
        Assert.Equal(["Hematology"], (await groups.GetSelectListAsync(null, department.Id)).Select(x => x.Name));

        // Lab still has Hematology beneath it here, and its delete is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => groups.DeleteAsync(lab.Id));
        await fx.SaveAsync(new ServiceDetail { Title = "CBC", GroupId = lab.Id });
        using var next = fx.Request(office.Id);
        var spare = await next.Get<IServiceDetailGroupService>().CreateAsync(new CreateServiceDetailGroupDto { Name = "Spare" });
        // Spare has no children and no services, so its delete goes through and a repeat delete is
        // refused.
        await next.Get<IServiceDetailGroupService>().DeleteAsync(spare.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IServiceDetailGroupService>().DeleteAsync(spare.Id));
    }

    /// <summary>
    /// Ready results and para-clinic report types of a center are created, edited, read back,
    /// toggled off and on, and deleted, after which every call on the deleted id is refused. A
    /// report type that a para-clinic report refers to is kept.
    /// </summary>
    [Fact]
    public async Task A_centers_ready_results_and_report_types_are_kept_listed_toggled_and_deleted()
    {
        var office = await fx.Office();
        using var scope = fx.Request(office.Id);
        var results = scope.Get<IServiceResultService>();

        var result = await results.CreateAsync(new CreateServiceResultDto { Code = "N", Value = "Negative", Type = ServiceResultType.Answer });
        await results.UpdateAsync(new UpdateServiceResultDto { Id = result.Id, Code = "NEG", Value = "Negative", Type = ServiceResultType.Answer });
        Assert.Equal("NEG", (await results.GetByIdAsync(result.Id)).Code);
        // Value "Neg" matches part of the stored "Negative", and the first page of ten returns
        // just this result.
        Assert.Equal([result.Id], (await results.GetAsync(new GetServiceResultParams { Value = "Neg", PageNumber = 1, PageSize = 10 })).List.Select(x => x.Id));
        // Filtering by the Comment type leaves out this Answer result.
        Assert.Empty((await results.GetAsync(new GetServiceResultParams { Type = ServiceResultType.Comment, PageNumber = 1, PageSize = 10 })).List);
        // The first toggle takes the result out of the select list, and the second brings it back
        // for the Answer type.
        await results.ToggleAsync(result.Id);
        Assert.Empty(await results.GetSelectListAsync("NEG", null));
        await results.ToggleAsync(result.Id);
        Assert.Single(await results.GetSelectListAsync("NEG", ServiceResultType.Answer));
        await results.DeleteAsync(result.Id);
        // Once the result is deleted, reading, editing, toggling and deleting the same id are each
        // refused.
        await Assert.ThrowsAsync<BadRequestException>(() => results.GetByIdAsync(result.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => results.UpdateAsync(new UpdateServiceResultDto { Id = result.Id }));
        await Assert.ThrowsAsync<BadRequestException>(() => results.ToggleAsync(result.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => results.DeleteAsync(result.Id));

        var types = scope.Get<IParaClinicReportTypeService>();
        var type = await types.CreateAsync(new CreateParaClinicReportTypeDto { Name = "Sono" });
        await types.UpdateAsync(new UpdateParaClinicReportTypeDto { Id = type.Id, Name = "Sonography" });
        // OfficeId is nullable, and the new type carries the id of the office the scope was opened
        // for.
        Assert.Equal(("Sonography", office.Id), (await types.GetByIdAsync(type.Id)) is var t ? (t.Name, t.OfficeId.Value) : default);
        Assert.Equal([type.Id], (await types.GetAsync()).Select(x => x.Id));
        // Toggling the only listed type leaves the select list empty.
        await types.ToggleAsync(type.Id);
        Assert.Empty(await types.GetSelectListAsync());
        var patient = await fx.Patient();
        // The report refers to the type through ReportType, and that reference is what blocks the
        // delete below.
        await fx.SaveAsync(new ParaClinicReport { ReportType = type.Id, OfficeId = office.Id, CreatorId = patient.UserId, Text = "",
            DoneService = new DoneService { Count = 1, Reception = new Reception { PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now },
                CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Sono" }, OfficeId = office.Id } } });
        await Assert.ThrowsAsync<BadRequestException>(() => types.DeleteAsync(type.Id));
        using var next = fx.Request(office.Id);
        var spare = await next.Get<IParaClinicReportTypeService>().CreateAsync(new CreateParaClinicReportTypeDto { Name = "CT" });
        await next.Get<IParaClinicReportTypeService>().DeleteAsync(spare.Id);
        // After the delete, the type can no longer be read by id.
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<IParaClinicReportTypeService>().GetByIdAsync(spare.Id));
    }
}
