/*
 * Each test sets up the exact rows of one case through the fixture, then calls one service in a
 * request scope built for an office and, where it matters, for a user, and asserts the outcome.
 * The cases cover general health answers and question groups, scale validation on questions,
 * formula results, the lab print, drug search with Persian-script text, grabbing folder services,
 * medical record approval logs and service group lists. One test touches no store and only runs
 * DataAnnotations validation on a request object.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfo;
using VelraNo.Application.DTOs.Requests.GeneralHealthInfoSetting;
using VelraNo.Application.DTOs.Requests.MedicalRecords;
using VelraNo.Application.DTOs.Requests.ServiceDetailGroup;
using VelraNo.Application.DTOs.Responses.Drugs;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Infrastructure.Services;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Health answers and questions, formulas, lab prints, drug search, shared folders, medical record logs and
/// service groups, on the inputs that went wrong before.
/// </summary>
[Collection("Clinics")]
public class ClinicRecordRegressionTests(ClinicsFixture fx)
{
    /// <summary>
    /// An accepted answer picks options 1 and 2 although Habits has only option 1. A later update
    /// naming an attribute saved with no office is refused and must leave the first answer in
    /// place, with only Smoking among the option names.
    /// </summary>
    [Fact]
    public async Task Health_answers_outlive_a_rejected_update_and_a_removed_option_is_left_out_of_the_names()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var category = await fx.SaveAsync(new GeneralHealthInfoCategory { Name = "History", OfficeId = office.Id });
        var habits = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Habits", OfficeId = office.Id, Options = [new() { Id = 1, Name = "Smoking" }] });
        var foreign = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Other center" });
        using var scope = fx.Request(office.Id);
        var answers = scope.Get<IGeneralHealthInfoService>();

        // Option id 2 has no row in Habits, so the names read back at the end hold only Smoking.
        await answers.UpdateAsync(new GeneralHealthInfoDto { PatientId = patient.Id, CategoryId = category.Id, Values = [new() { AttributeId = habits.Id, MultipleSelectedOptionIds = [1, 2] }] });
        // This attribute was saved without an OfficeId, and the update naming it is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => answers.UpdateAsync(new GeneralHealthInfoDto { PatientId = patient.Id, CategoryId = category.Id, Values = [new() { AttributeId = foreign.Id, Text = "x" }] }));
        // Assert.Single shows that the answer from the first update is still the only one after
        // the refused update.
        Assert.Equal(["Smoking"], Assert.Single(await answers.GetFullDataAsync(new GetGeneralHealthInfoParams { PatientId = patient.Id })).MultipleSelectedOptionNames);
    }

    /// <summary>
    /// Smoker belongs to the group but Sport does not, so sending Sport's id among the group's
    /// properties makes the whole update fail.
    /// </summary>
    [Fact]
    public async Task A_groups_questions_sent_with_an_id_of_no_question_of_the_group_are_refused()
    {
        var office = await fx.Office();
        var group = await fx.SaveAsync(new GeneralHealthInfoGroup { Name = "Habits", OfficeId = office.Id });
        var smoker = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Smoker", GroupId = group.Id, OfficeId = office.Id });
        var elsewhere = await fx.SaveAsync(new GeneralHealthInfoAttribute { Name = "Sport", OfficeId = office.Id });
        using var scope = fx.Request(office.Id);

        await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<IGeneralHealthInfoAttributeService>().UpdateAsync(new UpdateGeneralHealthInfoAttributeDto { GroupId = group.Id, Child = [],
            Properties = [new() { Id = smoker.Id, Name = "Smoker", Order = 1 }, new() { Id = elsewhere.Id, Name = "Sport", Order = 2 }] }));
    }

    /// <summary>
    /// The same body, with both a decimal and an integer scale set, is validated for three question
    /// types through Validator.TryValidateObject with validateAllProperties true. Number and Price
    /// pass, while Text fails because it may carry no scales.
    /// </summary>
    [Fact]
    public void A_number_or_money_question_takes_its_scales_and_a_text_question_none()
    {
        static bool Valid(GeneralHealthInfoAttributeType type)
        {
            var question = new UpdateGeneralHealthInfoAttributeBodyDto { AttributeType = type, Name = "Weight", Order = 1, DecimalScale = 2, IntegerScale = 3 };
            return Validator.TryValidateObject(question, new ValidationContext(question), new List<ValidationResult>(), true);
        }

        Assert.Equal([true, true, false], new[] { GeneralHealthInfoAttributeType.Number, GeneralHealthInfoAttributeType.Price, GeneralHealthInfoAttributeType.Text }.Select(Valid));
    }

    /// <summary>
    /// F's formula adds A to itself. In the first reception A is done once with result 3, so F is 3
    /// + 3 = 6; in the second, A is done twice, each time with 3, and F must still come out as 6.
    /// </summary>
    [Fact]
    public async Task A_formula_reads_an_operand_used_twice_and_an_operand_done_twice_in_the_reception()
    {
        var office = await fx.Office();
        var a = await fx.SaveAsync(new ServiceDetail { Title = "A" });
        var f = await fx.SaveAsync(new ServiceDetail { Title = "F" });
        await fx.SaveAsync(new ServiceDetailFormula { ServiceDetailId = f.Id, OfficeId = office.Id, Nodes = [new OperandNode { ServiceDetailId = a.Id, Order = 1 },
            new OperatorNode { Operator = "+", Order = 2 }, new OperandNode { ServiceDetailId = a.Id, Order = 3 }] });
        var patient = await fx.Patient();
        // Each done service gets its own center service detail for the office, pointing at the
        // given service detail, with Count 1 and the given numeric result.
        DoneService Done(ServiceDetail detail, decimal? result) => new() { Count = 1, NumericResult = result, CenterServiceDetail = new CenterServiceDetail { ServiceDetailId = detail.Id, OfficeId = office.Id } };
        var once = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now, DoneServices = [Done(a, 3), Done(f, null)] });
        var twice = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now, DoneServices = [Done(a, 3), Done(a, 3), Done(f, null)] });
        using var scope = fx.Request(office.Id);
        var formulas = scope.Get<IServiceDetailFormulaService>();

        // F's done service is the last one in each list as built, so Last() picks it.
        Assert.Equal(6m, await formulas.CalculateAsync(once.DoneServices.Last().Id));
        Assert.Equal(6m, await formulas.CalculateAsync(twice.DoneServices.Last().Id));
    }

    /// <summary>
    /// The FBS test is given no group, and the print must still hold it: exactly one group with
    /// exactly one test, named FBS, whose numeric result 95 reads as "95".
    /// </summary>
    [Fact]
    public async Task A_lab_result_of_a_test_in_no_group_is_printed()
    {
        var office = await fx.Office();
        var patient = Seed.NewUser(AppUserType.Patient);
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, Patient = new Patient { User = patient }, Creator = patient, ReceptionDate = DateTime.Now,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "Lab" } },
            DoneServices = [new() { Count = 1, NumericResult = 95, CenterServiceDetail = new CenterServiceDetail { OfficeId = office.Id, ServiceDetail = new ServiceDetail { Title = "FBS", ShowInLabReport = true } } }] });
        using var scope = fx.Request(office.Id);

        // The method is called on the concrete LaboratoryReportService, so the resolved interface
        // is cast to it.
        var result = await ((LaboratoryReportService)scope.Get<ILaboratoryReportService>()).GetReceptionResultForLabAsync(reception.Id);
        var test = Assert.Single(Assert.Single(result.Groups).Tests);
        Assert.Equal(("FBS", "95"), (test.Name, test.Result));
    }

    [Fact]
    public async Task A_drug_name_typed_with_the_persian_keyboard_layout_is_found()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        await fx.SaveAsync(new Drugs { FullName = "Velrazid 20", Comment = "x", ERX = "E" + tag, IsCoverd = 'Y', Format = 'T' });
        using var scope = fx.Request(null);

        // The search text is in Persian script, and the drug saved above, found by its tagged ERX,
        // must be among the first page of ten results.
        var found = await scope.Get<IDrugsService>().GetDrugsAsync(new SearchDrugsParamters { MagicParameter = "رثمقشظهی", PageNumber = 1, PageSize = 10 });
        Assert.Contains("E" + tag, found.List.Select(x => x.ERX));
    }

    /// <summary>
    /// Both assistants belong to the folder and both are assigned Dressing for the office. Once the
    /// first grabs the done service, the second's grab is refused, and the first can then deliver
    /// it.
    /// </summary>
    [Fact]
    public async Task A_folder_service_grabbed_by_one_member_is_not_taken_by_another_and_is_delivered_by_the_first()
    {
        var office = await fx.Office();
        var first = await fx.User(AppUserType.Assistant);
        var second = await fx.User(AppUserType.Assistant);
        var folder = await fx.SaveAsync(new SharedFolder { Name = "Nurses", OfficeId = office.Id, Users = [new SharedFolderUser { AssistantId = first.Id }, new SharedFolderUser { AssistantId = second.Id }] });
        var dressing = await fx.SaveAsync(new ServiceDetail { Title = "Dressing" });
        await fx.SaveAsync(new AssistantCenterService { AssistantId = first.Id, ServiceDetailId = dressing.Id, OfficeId = office.Id });
        await fx.SaveAsync(new AssistantCenterService { AssistantId = second.Id, ServiceDetailId = dressing.Id, OfficeId = office.Id });
        var patient = await fx.Patient();
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, SharedFolderId = folder.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now,
            DoneServices = [new DoneService { Count = 1, CenterServiceDetail = new CenterServiceDetail { ServiceDetailId = dressing.Id, OfficeId = office.Id } }] });
        var done = reception.DoneServices.Single().Id;

        // Each step opens its own scope with the acting assistant's id as the second argument, and
        // the three steps run in this order.
        using (var scope = fx.Request(office.Id, first.Id)) await scope.Get<ISharedFolderServiceService>().GrabAsync(done);
        using (var scope = fx.Request(office.Id, second.Id)) await Assert.ThrowsAsync<BadRequestException>(() => scope.Get<ISharedFolderServiceService>().GrabAsync(done));
        using (var scope = fx.Request(office.Id, first.Id)) await scope.Get<ISharedFolderServiceService>().DeliverAsync(done);
    }

    /// <summary>
    /// The reception is stored as approved and is then sent with IsApproved false and no done
    /// services; afterwards, no MedicalRecordLogs row may exist for it.
    /// </summary>
    [Fact]
    public async Task Leaving_an_approved_medical_record_unapproved_logs_no_approval_change()
    {
        var office = await fx.Office();
        var patient = await fx.Patient();
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, PatientId = patient.Id, CreatorId = patient.UserId, ReceptionDate = DateTime.Now, IsMedicalRecordsApproved = true });
        using var scope = fx.Request(office.Id, patient.UserId);

        await scope.Get<IMedicalRecordService>().ApproveReceptionAsync(new ApprovedReceptionByMedicalReportDto { ReceptionId = reception.Id, IsApproved = false, DoneServices = [] });
        Assert.False(await fx.Context(scope).MedicalRecordLogs.AnyAsync(x => x.ReceptionId == reception.Id));
    }

    /// <summary>
    /// The department and its group belong to the other office, so listing by that department from
    /// this office must not include the foreign group. A group set as its own parent is refused.
    /// </summary>
    [Fact]
    public async Task Service_groups_of_another_centers_department_are_not_listed_and_a_group_is_not_its_own_parent()
    {
        var office = await fx.Office();
        var other = await fx.Office();
        var department = await fx.SaveAsync(new Department { Title = "Lab", Type = DepartmentType.Laboratory, OfficeId = other.Id });
        var foreign = await fx.SaveAsync(new ServiceDetailGroup { Name = "Foreign", OfficeId = other.Id });
        await fx.SaveAsync(new DepartmentServiceDetailGroup { DepartmentId = department.Id, ServiceDetailGroupId = foreign.Id, OfficeId = other.Id });
        var own = await fx.SaveAsync(new ServiceDetailGroup { Name = "Blood", OfficeId = office.Id });
        using var scope = fx.Request(office.Id);
        var groups = scope.Get<IServiceDetailGroupService>();

        Assert.DoesNotContain(foreign.Id, (await groups.GetSelectListAsync(null, department.Id)).Select(x => x.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => groups.UpdateAsync(new UpdateServiceDetailGroupDto { Id = own.Id, Name = "Blood", ParentId = own.Id }));
    }
}
