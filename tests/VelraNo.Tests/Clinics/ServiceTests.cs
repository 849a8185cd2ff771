/*
 * Exercises many of the application's smaller services against the fixture's database. Each test
 * opens a DI scope with fx.Scope, bound to a user id, an office id or neither. It resolves one
 * service interface and checks its results or the BadRequestException it raises. Entities a test
 * needs beforehand are saved directly through fx.SaveAsync. Permission and center rules are tested
 * by resolving the same service in a scope for another user type or office, then expecting a
 * refusal.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AppSetting;
using VelraNo.Application.DTOs.Requests.City;
using VelraNo.Application.DTOs.Requests.Departmetns;
using VelraNo.Application.DTOs.Requests.MedicalTests;
using VelraNo.Application.DTOs.Requests.PrescribedLaboratory;
using VelraNo.Application.DTOs.Requests.PrescribeGroup;
using VelraNo.Application.DTOs.Requests.ServiceDetailFormula;
using VelraNo.Application.DTOs.Requests.ServiceDetailUnit;
using VelraNo.Application.DTOs.Requests.State;
using VelraNo.Application.DTOs.Requests.UiSetting;
using VelraNo.Application.DTOs.Requests.WiseText;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Repository;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

[Collection("Clinics")]
public class ServiceTests(ClinicsFixture fx)
{
    /// <summary>
    /// Builds an unsaved user with a single user type. The national code is the first ten hex
    /// digits of a new Guid and UniqueId is a new Guid, so repeated calls do not clash on those
    /// values.
    /// </summary>
    private static User NewUser(AppUserType type) => new()
    {
        FirstName = "Test", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    [Fact]
    public async Task An_admin_adds_and_toggles_a_wise_text_and_the_cached_list_follows()
    {
        var admin = await fx.SaveAsync(NewUser(AppUserType.Admin));
        using var scope = fx.Scope(admin.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWiseTextService>();
        // This read fills the wise-text list before the add. The check that follows then shows
        // that a list read before the add does not hide the new text.
        await service.GetAsync();

        var text = await service.AddAsync(new AddWiseTextDto { Text = "patience" });
        Assert.Contains(await service.GetAsync(), x => x.Id == text.Id && !x.IsDelete);

        // ToggleAsync flips the soft-delete flag, so one toggle on a new text must leave IsDelete
        // true.
        await service.ToggleAsync(text.Id);
        Assert.True((await service.GetById(text.Id)).IsDelete);
    }

    [Fact]
    public async Task A_user_who_is_not_an_admin_cannot_add_a_wise_text()
    {
        // A doctor-type user gets BadRequestException from AddAsync, so only the admin path can
        // add wise texts.
        var doctor = await fx.SaveAsync(NewUser(AppUserType.Doctor));
        using var scope = fx.Scope(doctor.Id);

        await Assert.ThrowsAsync<BadRequestException>(() =>
            scope.ServiceProvider.GetRequiredService<IWiseTextService>().AddAsync(new AddWiseTextDto { Text = "x" }));
    }

    [Fact]
    public async Task The_app_setting_keeps_one_version_row_and_its_cached_read_follows_each_update()
    {
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAppSettingService>();

        // Two successive updates, with a read in between, must leave exactly one AppSetting row,
        // and the later read must return the second value.
        await service.UpdateASync(new AppSettingDto { AppVersion = "1.0" });
        Assert.Equal("1.0", (await service.GetAsync()).AppVersion);
        await service.UpdateASync(new AppSettingDto { AppVersion = "1.1" });

        var setting = await service.GetAsync();
        Assert.Equal("1.1", setting.AppVersion);
        // Neither update sets the upload settings, yet the read returns these three types in this
        // order.
        Assert.Equal(["Profile", "Patient", "Signature"], setting.FileUploadSetting.Select(x => x.Type));
        Assert.Equal(1, await fx.Context(scope).AppSetting.CountAsync());
    }

    [Fact]
    public async Task A_state_needs_an_existing_organization_and_a_city_is_read_with_its_state()
    {
        var organization = await fx.SaveAsync(new Organization { Name = "Ministry" });
        using var scope = fx.Scope();
        var states = scope.ServiceProvider.GetRequiredService<IStateService>();
        // An OrganizationId that matches no row is refused before a state is made.
        await Assert.ThrowsAsync<BadRequestException>(() => states.AddAsync(new CreateStateDto { Name = "Gilan", OrganizationId = int.MaxValue }));

        var state = await states.AddAsync(new CreateStateDto { Name = "Gilan", OrganizationId = organization.Id });
        var cities = scope.ServiceProvider.GetRequiredService<ICityService>();
        var city = await cities.AddAsync(new CreateCityDto { Name = "Rasht", StateId = state.Id });
        // Reading the city after the update returns its new name together with the name of its
        // state.
        await cities.UpdateAsync(new EditCityDto { Id = city.Id, Name = "Rasht-e", StateId = state.Id });

        var read = await cities.GetCityAsync(city.Id);
        Assert.Equal(("Rasht-e", "Gilan"), (read.Name, read.StateName));
    }

    [Fact]
    public async Task A_formula_keeps_its_nodes_in_order_and_a_replacement_must_alternate_values_and_operators()
    {
        var operand = await fx.SaveAsync(new ServiceDetail { Title = "Cholesterol" });
        var target = await fx.SaveAsync(new ServiceDetail { Title = "LDL" });
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IServiceDetailFormulaService>();
        // Local helper that builds an operand node at a given order, referring to the Cholesterol
        // service detail. Both the valid formula and the invalid ones use it.
        FormulaNodeDto Value(int order) => new() { Order = order, NodeType = FormulaNodeType.Operand, ServiceDetailId = operand.Id };

        // The nodes are sent in the order 3, 2, 1 and read back sorted by Order as operand,
        // operator, constant, which is Cholesterol / 5.
        await service.CreateAsync(new CreateServiceDetailFormulaDto { ServiceDetailId = target.Id, Nodes =
            [new() { Order = 3, NodeType = FormulaNodeType.Constant, ConstantValue = 5 }, new() { Order = 2, NodeType = FormulaNodeType.Operator, Operator = "/" }, Value(1)] });
        var read = await service.GetAsync(target.Id);
        Assert.Equal([FormulaNodeType.Operand, FormulaNodeType.Operator, FormulaNodeType.Constant], read.Nodes.Select(x => x.NodeType));
        Assert.Equal((operand.Id, "/", 5d), (read.Nodes[0].ServiceDetailId.Value, read.Nodes[1].Operator, read.Nodes[2].ConstantValue.Value));

        // Two operands in a row break the value, operator, value alternation, so this formula is
        // refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateServiceDetailFormulaDto { ServiceDetailId = target.Id, Nodes = [Value(1), Value(2)] }));
        // An operator the service does not accept, here "^", is refused even though the
        // alternation is correct.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateServiceDetailFormulaDto { ServiceDetailId = target.Id,
            Nodes = [Value(1), new() { Order = 2, NodeType = FormulaNodeType.Operator, Operator = "^" }, Value(3)] }));
        // After both refused creates the stored formula still has its three nodes, so a failed
        // replacement leaves the earlier formula in place.
        Assert.Equal(3, (await service.GetAsync(target.Id)).Nodes.Count);
    }

    [Fact]
    public async Task A_medical_test_of_an_office_is_listed_there_with_the_shared_ones_and_its_title_is_unique()
    {
        // An office needs a city whose state has an organization; the whole graph is saved in one
        // call.
        var city = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } };
        var office = await fx.SaveAsync(new Office { Title = "West", City = city });
        // A medical test saved with no office; the Guid keeps its title distinct from rows made by
        // other tests.
        var shared = await fx.SaveAsync(new MedicalTest { Title = "Shared " + Guid.NewGuid() });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMedicalTestService>();

        // Created in the office scope, so this test belongs to that office. A second create with
        // the same title throws.
        var own = await service.CreateAsync(new AddMedicalTestDto { Title = "Own " + Guid.NewGuid(), MinNormalValue = 70, MaxNormalValue = 100 });
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new AddMedicalTestDto { Title = own.Title }));
        Assert.Equal((own.Title, 70m, 100m), (await service.GetByIdAsync(own.Id)) is var a ? (a.Title, a.MinNormalValue, a.MaxNormalValue) : default);

        await service.UpdateAsync(new UpdateMedicalTestDto { Id = own.Id, Title = "Sugar " + own.Id, MinNormalValue = 60, MaxNormalValue = 110 });
        Assert.Equal(("Sugar " + own.Id, 60m, 110m), (await service.GetByIdAsync(own.Id)) is var u ? (u.Title, u.MinNormalValue, u.MaxNormalValue) : default);
        // With FilterCenter set the list holds only the office's own test. Without it the test
        // expects exactly two entries on a page of 50: the office's test and the shared one.
        Assert.Single((await service.GetAsync(new GetMedicalTestsParams { FilterCenter = true, PageNumber = 1, PageSize = 50 })).List);
        Assert.Equal(2, (await service.GetAsync(new GetMedicalTestsParams { PageNumber = 1, PageSize = 50 })).List.Count());
    }

    [Fact]
    public async Task A_user_interface_setting_is_kept_per_user_and_a_blank_update_changes_nothing()
    {
        var user = await fx.SaveAsync(NewUser(AppUserType.Secretary));
        using var scope = fx.Scope(user.Id);
        var service = scope.ServiceProvider.GetRequiredService<IUiSettingService>();

        // The second update sends whitespace and an empty string. Both are treated as no change,
        // so the values from the first update remain.
        await service.UpdateAsync(new UpdateUiSettingDto { UserId = user.Id, BrowserAppearanceSetting = "{\"theme\":\"dark\"}", QuickAccessLinks = "[\"/receptions\"]" });
        await service.UpdateAsync(new UpdateUiSettingDto { UserId = user.Id, BrowserAppearanceSetting = " ", QuickAccessLinks = "" });

        var read = await service.GetAsync(user.Id);
        Assert.Equal(("{\"theme\":\"dark\"}", "[\"/receptions\"]"), (read.BrowserAppearanceSetting, read.QuickAccessLinks));
        // An unknown user id gives a result whose BrowserAppearanceSetting is null, not a null
        // result or an exception.
        Assert.Null((await service.GetAsync(user.Id + 100000)).BrowserAppearanceSetting);
    }

    [Fact]
    public async Task A_service_unit_belongs_to_the_office_that_made_it_and_toggles_its_state()
    {
        var city = new City { Name = "Shiraz", State = new State { Name = "Fars", Organization = new Organization { Name = "Health" } } };
        var office = await fx.SaveAsync(new Office { Title = "North", City = city });
        // The second office reuses the first office's city, so no new location graph is needed.
        var other = await fx.SaveAsync(new Office { Title = "South", CityId = office.CityId });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IServiceDetailUnitService>();

        // A unit created in one office can be read and toggled there. Reading it from the other
        // office's scope throws BadRequestException.
        var unit = await service.CreateAsync(new CreateServiceDetailUnitDto { Name = "mg/dL" });
        await service.ToggleAsync(unit.Id);
        Assert.True((await service.GetByIdAsync(unit.Id)).IsDelete);

        using var otherScope = fx.Scope(officeId: other.Id);
        await Assert.ThrowsAsync<BadRequestException>(() =>
            otherScope.ServiceProvider.GetRequiredService<IServiceDetailUnitService>().GetByIdAsync(unit.Id));
    }

    [Fact]
    public async Task Dapper_runs_sql_with_its_values_as_parameters_on_the_database()
    {
        using var scope = fx.Scope();
        var dapper = scope.ServiceProvider.GetRequiredService<IDapperRepository>();

        // The anonymous object's property x is bound to @x, so the database computes 41 + 1 and
        // returns 42.
        Assert.Equal(42, await dapper.QueryFirstOrDefaultAsync<int>("select @x + 1", new { x = 41 }));
    }

    [Fact]
    public async Task A_department_made_for_the_app_is_general_and_is_found_only_in_its_center()
    {
        var city = new City { Name = "Tabriz", State = new State { Name = "Azarbaijan", Organization = new Organization { Name = "Health" } } };
        var office = await fx.SaveAsync(new Office { Title = "East", City = city });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IDepartmentService>();

        // The department is created with a BaseCenterDto holding null and the office id. It comes
        // back with type General. A scope without an office cannot read it and gets
        // BadRequestException.
        var department = await service.CreateForAppAsync("Reception", new BaseCenterDto(null, office.Id));
        Assert.Equal(DepartmentType.General, (await service.GetByIdAsync(department.Id)).Type);

        using var noCenter = fx.Scope();
        await Assert.ThrowsAsync<BadRequestException>(() =>
            noCenter.ServiceProvider.GetRequiredService<IDepartmentService>().GetByIdAsync(department.Id));
    }

    [Fact]
    public async Task A_laboratory_prescription_without_tests_is_refused()
    {
        using var scope = fx.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IPrescribeLaboratoryService>();

        // The DTO lists no tests at all, and the service must refuse it.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new AddPrescribedLaboratoryDto { ReceptionId = 1 }));
    }

    [Fact]
    public void The_cache_keeps_a_value_until_it_is_cleared()
    {
        // The cache is resolved from fx.Factory.Services rather than a scope. After Clear,
        // TryGetValue must report false for the same key.
        var cache = fx.Factory.Services.GetRequiredService<ICacheService>();
        cache.Set("i10-key", 7, 5);
        Assert.True(cache.TryGetValue("i10-key", out int value) && value == 7);

        cache.Clear("i10-key");
        Assert.False(cache.TryGetValue("i10-key", out int _));
    }

    [Fact]
    public async Task A_doctor_keeps_renames_and_deletes_an_empty_prescribe_group_that_only_a_doctor_may_make()
    {
        // A doctor row needs a user, an expertise and a medical system code. The scope is bound to
        // the doctor's user id, not to the doctor id.
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });
        using var scope = fx.Scope(doctor.UserId);
        var service = scope.ServiceProvider.GetRequiredService<IPrescribeGroupService>();

        var group = await service.CreateAsync(new CreatePrescribeGroupDto { Name = "Cold" });
        await service.UpdateAsync(new UpdatePrescribeGroupDto { Id = group.Id, Name = "Flu" });
        // After the rename the doctor's list holds just this one group, named Flu, and deleting it
        // empties the list.
        Assert.Equal("Flu", Assert.Single(await service.GetAsync()).Name);
        await service.DeleteAsync(group.Id);
        Assert.Empty(await service.GetAsync());

        // A scope for a patient-type user is refused when it tries to create a group.
        using var patient = fx.Scope((await fx.SaveAsync(NewUser(AppUserType.Patient))).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => patient.ServiceProvider.GetRequiredService<IPrescribeGroupService>().CreateAsync(new CreatePrescribeGroupDto { Name = "x" }));
    }
}
