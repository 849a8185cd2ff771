/*
 * Exercises a set of user-related services against a real database through the shared
 * UsersFixture. These include family links, a doctor's record and general settings, patients
 * joining a clinic and its groups, a user's roles, external doctors, employees, the cached patient
 * list, text protection and the role tree. Each test seeds rows through the fixture and resolves
 * services from a scope with the Get helper, passing a clinic id where the service works per
 * center. Results are checked either on what the service returns or straight from
 * ApplicationDbContext. Several tests send int.MaxValue as an unknown id and expect
 * BadRequestException.
 */
using VelraNo.Domain.Entities.FamilyMembers;
using VelraNo.Application.DTOs.Requests.Patient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterPatient;
using VelraNo.Application.DTOs.Requests.DoctorSetting;
using VelraNo.Application.DTOs.Requests.ExternalDoctor;
using VelraNo.Application.DTOs.Requests.Family;
using VelraNo.Application.DTOs.Requests.PatientRecordSetting;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.DTOs.Requests.UserRoles;
using VelraNo.Application.DTOs.Responses.Family;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class StaffServicesTests(UsersFixture fixture)
{
    /// <summary>
    /// Resolves a required service of type T from the given scope, throwing if none is registered.
    /// </summary>
    private T Get<T>(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task A_family_is_saved_with_its_members_and_read_back_and_an_unknown_member_is_refused()
    {
        var parent = await fixture.SaveAsync(new User { FirstName = "parent" });
        var child = await fixture.SaveAsync(new User { FirstName = "child" });
        using var scope = fixture.Scope();
        var service = Get<IFamilyService>(scope);

        // The update names the parent and lists its members, each given by the member's user id
        // and its kind.
        await service.UpdateFamiliesAsync(new UpdateFamilyMemberDto
        {
            ParentId = parent.Id, Members = [new FamilyMemberResponse { MemberId = child.Id, MemberType = FamilyMemberType.Child }]
        });

        var family = await service.GetFamilyAsync(parent.Id);
        Assert.Equal("parent", family.ParentFirstName);
        var member = Assert.Single(family.Members);
        Assert.Equal(("child", FamilyMemberType.Child), (member.FirstName, member.MemberType));
        // A member id of int.MaxValue, which no saved user has here, must be refused with
        // BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateFamiliesAsync(new UpdateFamilyMemberDto
        {
            ParentId = parent.Id, Members = [new FamilyMemberResponse { MemberId = int.MaxValue }]
        }));
        // The refused update leaves the family as it was, still with the single child member.
        Assert.Single((await service.GetFamilyAsync(parent.Id)).Members);
    }

    [Fact]
    public async Task A_doctors_record_setting_is_created_then_overwritten_and_a_doctor_without_one_reads_an_empty_one()
    {
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "2", User = new User(), Expertise = new Expertise { Title = "e" } });
        using var scope = fixture.Scope();
        var service = Get<IPatientRecordSettingService>(scope);

        // A doctor with no stored setting still gets a setting object back, whose VitalSignFields
        // is null.
        Assert.Null((await service.GetAsync(doctor.Id)).VitalSignFields);
        await service.UpdateAsync(new UpdatePatientRecordSettingDto { DoctorId = doctor.Id, VitalSignFields = ["Pulse"], TextLaboratoryFields = ["A"] });
        // The second update replaces the whole setting: its VitalSignFields win, and
        // TextLaboratoryFields, not sent this time, reads back null.
        await service.UpdateAsync(new UpdatePatientRecordSettingDto { DoctorId = doctor.Id, VitalSignFields = ["Weight", "Height"] });

        var setting = await service.GetAsync(doctor.Id);
        Assert.Equal(["Weight", "Height"], setting.VitalSignFields);
        Assert.Null(setting.TextLaboratoryFields);
        // An unknown laboratory group id makes the update fail.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.UpdateAsync(new UpdatePatientRecordSettingDto { DoctorId = doctor.Id, LaboratoryGroupId = int.MaxValue }));
    }

    [Fact]
    public async Task A_patient_joins_a_clinic_once()
    {
        var clinic = await fixture.ClinicAsync("patients");
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "p" } });
        // The scope carries the patient's user id as well as the clinic id.
        using var scope = fixture.Scope(patient.UserId, clinic.Id);
        var service = Get<ICenterPatientService>(scope);
        var request = new AddCenterPatientDto { PatientId = patient.Id, ClinicId = clinic.Id };

        await service.AddPatientToCenterAsync(request);
        // Sending the same request twice must leave a single CenterPatients row, which is counted
        // straight from the context.
        await service.AddPatientToCenterAsync(request);

        Assert.Equal(1, await Get<ApplicationDbContext>(scope).CenterPatients.CountAsync(x => x.PatientId == patient.Id));
        Assert.Equal(clinic.Id, (await service.GetAsync(patient.Id)).ClinicId);
    }

    [Fact]
    public async Task A_users_roles_of_one_type_are_replaced_by_the_distinct_roles_given()
    {
        var user = await fixture.SaveAsync(new User { FirstName = "roles" });
        await fixture.SaveAsync(new UserType { UserId = user.Id, UserTypeId = AppUserType.Secretary });
        await fixture.SaveAsync(new Role { Id = 880001, Name = "r1" });
        await fixture.SaveAsync(new Role { Id = 880002, Name = "r2" });
        using var scope = fixture.Scope();
        var service = Get<IUserRoleService>(scope);

        // The duplicate 880001 in this list is accepted, and the next call with 880002 replaces
        // it, so one role row remains for the user.
        await service.UpdateUserRolesAsync(new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary, UserRoles = [880001, 880001] });
        await service.UpdateUserRolesAsync(new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary, UserRoles = [880002] });

        Assert.Equal([880002], await Get<ApplicationDbContext>(scope).UserRoles.Where(x => x.UserId == user.Id).Select(x => x.RoleId).ToListAsync());
        // The user holds only the Secretary type saved above, so an update for the Doctor type is
        // refused, as is one naming an unknown role id.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRolesAsync(
            new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Doctor, UserRoles = [880002] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateUserRolesAsync(
            new UpdateUserRolesDto { UserId = user.Id, UserType = AppUserType.Secretary, UserRoles = [int.MaxValue] }));
    }

    [Fact]
    public async Task External_doctors_are_saved_read_back_and_listed_and_need_a_known_expertise_and_a_doctor_setting_a_known_doctor()
    {
        var clinic = await fixture.ClinicAsync("external-doctors");
        var expertise = await fixture.SaveAsync(new Expertise { Title = "skin" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var doctors = Get<IExternalDoctorService>(scope);
        // The first external doctor gets every field, including an address and a signature sent as
        // Base64.
        var first = await doctors.CreateAsync(new CreateExternalDoctorDto
        {
            FirstName = "Ali", LastName = "Ahmadi", Gender = Gender.Male, MedicalCode = "m1", Mobile = "0912", ExpertiseId = expertise.Id,
            Signature = Convert.ToBase64String([1, 2]), Address = new ExternalDoctorAddress { Address = "Qom" }
        });
        await doctors.CreateAsync(new CreateExternalDoctorDto { FirstName = "Mina", LastName = "Kia", Gender = Gender.Female, ExpertiseId = expertise.Id });

        var read = await doctors.GetByIdAsync(first.Id);
        // AQI= is the Base64 form of the two bytes 1 and 2 sent as the signature, so the signature
        // comes back in the same Base64 form.
        Assert.Equal(("Ali", "Ahmadi", Gender.Male, "m1", "0912", "AQI=", "Qom"), (read.FirstName, read.LastName, read.Gender, read.MedicalCode, read.Mobile, read.Signature, read.Address.Address));
        // Page 1 of size 10 lists the two doctors created in this clinic, which are compared after
        // sorting by Id.
        var listed = (await doctors.GetAsync(new GetExternalDoctorListParams { PageNumber = 1, PageSize = 10 })).List.OrderBy(x => x.Id);
        Assert.Equal([("Ali", "Ahmadi"), ("Mina", "Kia")], listed.Select(x => (x.FirstName, x.LastName)));

        // Creating an external doctor with an unknown expertise and updating the setting of an
        // unknown doctor both fail with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            Get<IExternalDoctorService>(scope).CreateAsync(new CreateExternalDoctorDto { ExpertiseId = int.MaxValue }));
        await Assert.ThrowsAsync<BadRequestException>(() =>
            Get<IDoctorSettingService>(scope).UpdateDoctorSettingAsync(new UpdateDoctorSettingDto { DoctorId = int.MaxValue }));
    }

    [Fact]
    public async Task An_employee_is_a_new_secretary_user_of_the_center_and_no_other_type_is_taken()
    {
        var clinic = await fixture.ClinicAsync("employees");
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = Get<IEmployeeService>(scope);

        // No user with this national code is saved beforehand, so AddAsync creates the user and
        // returns it.
        var user = await service.AddAsync(new UserForCreateDto { UserName = "employee", NationalCode = "4440001111", Password = "p", UserType = AppUserType.Secretary });

        var context = Get<ApplicationDbContext>(scope);
        // The new user must be tied to the clinic both by an EmployeeCenters row and by a
        // Secretary UserType in the same clinic.
        Assert.True(await context.EmployeeCenters.AnyAsync(x => x.EmployeeId == user.Id && x.ClinicId == clinic.Id));
        Assert.True(await context.UserType.AnyAsync(x => x.UserId == user.Id && x.UserTypeId == AppUserType.Secretary && x.ClinicId == clinic.Id));
        // The Doctor type is refused when adding an employee.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.AddAsync(new UserForCreateDto { UserName = "employee2", NationalCode = "4440002222", UserType = AppUserType.Doctor }));
    }

    [Fact]
    public async Task A_family_member_or_a_whole_family_is_removed()
    {
        var parent = await fixture.SaveAsync(new User { FirstName = "parent" });
        // Each Family row is saved with a new member user; first keeps the Family row id, which is
        // what RemoveFamilyMemeberAsync takes.
        var first = await fixture.SaveAsync(new Family { ParentId = parent.Id, Member = new User { FirstName = "m1" } });
        await fixture.SaveAsync(new Family { ParentId = parent.Id, Member = new User { FirstName = "m2" } });
        using var scope = fixture.Scope();
        var service = Get<IFamilyService>(scope);
        var families = Get<ApplicationDbContext>(scope).Families;

        await service.RemoveFamilyMemeberAsync(first.Id);
        Assert.Equal(1, await families.CountAsync(x => x.ParentId == parent.Id));
        // Removing the same Family row a second time fails.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveFamilyMemeberAsync(first.Id));
        // RemoveFamilyAsync works by parent id and must leave no row for that parent.
        await service.RemoveFamilyAsync(parent.Id);
        Assert.False(await families.AnyAsync(x => x.ParentId == parent.Id));
    }

    [Fact]
    public async Task A_patient_is_moved_to_a_group_of_the_center_joining_it_if_needed_and_removed_from_it()
    {
        var clinic = await fixture.ClinicAsync("patient-groups");
        var group = await fixture.SaveAsync(new PatientGroup { Title = "vip", ClinicId = clinic.Id });
        var patient = await fixture.SaveAsync(new Patient { User = new User() });
        var member = await fixture.SaveAsync(new Patient { User = new User() });
        var link = await fixture.SaveAsync(new CenterPatient { PatientId = member.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope(member.UserId, clinic.Id);
        var service = Get<ICenterPatientService>(scope);
        // The query is built once with AsNoTracking and runs again at each assertion, so each read
        // returns stored values rather than entities tracked by the context.
        var links = Get<ApplicationDbContext>(scope).CenterPatients.AsNoTracking();

        // The first patient has no link to the clinic, so its update must create one carrying the
        // group; the member's existing link is updated instead.
        await service.UpdateGroupAsync(patient.Id, group.Id);
        await service.UpdateGroupAsync(member.Id, group.Id);
        Assert.Equal(group.Id, (await links.SingleAsync(x => x.PatientId == patient.Id && x.ClinicId == clinic.Id)).GroupId);
        // The member keeps the same link row, which now holds the group id.
        Assert.Equal(group.Id, (await links.SingleAsync(x => x.Id == link.Id)).GroupId);
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateGroupAsync(patient.Id, int.MaxValue));
        // RemoveCenterPatientAsync takes the CenterPatient row id; the row is removed, and a
        // second removal is refused.
        await service.RemoveCenterPatientAsync(link.Id);
        Assert.False(await links.AnyAsync(x => x.Id == link.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveCenterPatientAsync(link.Id));
    }

    [Fact]
    public async Task The_centers_cached_patient_list_is_read_again_once_invalidated()
    {
        var clinic = await fixture.ClinicAsync("patient-cache");
        var first = await fixture.SaveAsync(new Patient { User = new User { FirstName = "cached" } });
        await fixture.SaveAsync(new CenterPatient { PatientId = first.Id, ClinicId = clinic.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var patients = Get<IPatientService>(scope);
        var search = new SearchPatientDto { PageSize = 25, PageNumber = 1 };
        // The first read returns the single linked patient.
        Assert.Single((await patients.GetAsync(search)).List);
        var second = await fixture.SaveAsync(new Patient { User = new User { FirstName = "late" } });
        await fixture.SaveAsync(new CenterPatient { PatientId = second.Id, ClinicId = clinic.Id });

        // The patient linked after that read stays out of the list until InvalidateGetPatientCache
        // is called, so the earlier result is served again.
        Assert.Single((await patients.GetAsync(search)).List);
        patients.InvalidateGetPatientCache();
        Assert.Equal(2, (await patients.GetAsync(search)).List.Count);
        var third = await fixture.SaveAsync(new Patient { User = new User { FirstName = "later" } });
        await fixture.SaveAsync(new CenterPatient { PatientId = third.Id, ClinicId = clinic.Id });
        ((VelraNo.Infrastructure.Services.CenterPatientService)Get<ICenterPatientService>(scope)).InvalidateGetPatientCache();
        // The invalidation just above goes through CenterPatientService, resolved from its
        // interface and cast to the concrete type. The list from IPatientService then shows all
        // three patients, so this call clears the same cached list.
        Assert.Equal(3, (await patients.GetAsync(search)).List.Count);
    }

    [Fact]
    public async Task Small_staff_jobs_read_a_doctors_setting_list_the_employee_types_number_external_doctors_and_protect_text()
    {
        var clinic = await fixture.ClinicAsync("small-staff");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "setting", User = new User(), Expertise = new Expertise { Title = "e" } });
        await fixture.SaveAsync(new ExternalDoctor { FirstName = "x", LastName = "y", CustomId = 6, ClinicId = clinic.Id, Expertise = new Expertise { Title = "e" }, Address = new ExternalDoctorAddress() });
        using var scope = fixture.Scope(clinicId: clinic.Id);

        var setting = await Get<IDoctorSettingService>(scope).GetDoctorSettingAsync(doctor.Id);
        // Before any update, the doctor's setting reads ElectronicPrescribe as true.
        Assert.Equal((doctor.Id, true), (setting.DoctorId, setting.ElectronicPrescribe));
        await Get<IDoctorSettingService>(scope).UpdateDoctorSettingAsync(new UpdateDoctorSettingDto
        {
            DoctorId = doctor.Id, LoadPatientPicturesInVisit = true, ShowPatientSummaryBeforeVisit = true, UseLightPenForVisit = true,
            DoctorVitalSign = new VelraNo.Application.DTOs.Responses.DoctorSetting.DoctorVitalSignSettingForResponse { ShowBMI = true }
        });
        setting = await Get<IDoctorSettingService>(scope).GetDoctorSettingAsync(doctor.Id);
        // The update sent no ElectronicPrescribe value, which now reads false beside the four
        // flags set to true, so the update writes each field from the request.
        Assert.Equal((false, true, true, true, true), (setting.ElectronicPrescribe, setting.LoadPatientPicturesInVisit, setting.ShowPatientSummaryBeforeVisit, setting.UseLightPenForVisit, setting.DoctorVitalSign.ShowBMI));
        // GetEmployeeTypes must list exactly Secretary, PreReceptionist and Employee, in that
        // order.
        Assert.Equal([AppUserType.Secretary, AppUserType.PreReceptionist, AppUserType.Employee], Get<IEmployeeService>(scope).GetEmployeeTypes().Select(x => (AppUserType)x.Id));
        // The one external doctor saved in this clinic has CustomId 6, and the next custom id
        // comes back as 7.
        Assert.Equal(7, await ((VelraNo.Infrastructure.Services.ExternalDoctorService)Get<IExternalDoctorService>(scope)).GetNewCustomtIdAsync());
        var protector = Get<VelraNo.Infrastructure.Services.DataProtectionService>(scope);
        // A non-ASCII string is protected with the default key; the result must differ from the
        // input and decrypt back to it.
        var secret = protector.Encrypt("نام کاربری");
        Assert.NotEqual("نام کاربری", secret);
        Assert.Equal("نام کاربری", protector.Decrypt(secret));
        // The round trip must also hold when the same explicit key is passed to both calls.
        Assert.Equal("abc", protector.Decrypt(protector.Encrypt("abc", "other-key"), "other-key"));
        // Encrypting an empty string throws ArgumentException.
        Assert.Throws<ArgumentException>(() => protector.Encrypt(""));
    }

    [Fact]
    public async Task The_role_tree_is_read_and_exported_from_its_roots_and_seeding_is_skipped_once_roles_exist()
    {
        // A root role with one child is saved first, so roles already exist when the import runs.
        await fixture.SaveAsync(new Role { Id = 880201, Name = "root-role", DisplayName = "Root", Children = [new Role { Id = 880202, Name = "child-role", DisplayName = "Child" }] });
        using var scope = fixture.Scope();
        var service = Get<IRoleService>(scope);

        await service.ImportRolesFromExcel();
        var roots = await service.GetRoles();
        // GetRoles returns roots with their children nested, so 880201 holds exactly child-role
        // and 880202 is not among the roots.
        Assert.Equal("child-role", Assert.Single(roots.Single(x => x.Id == 880201).Children).Name);
        Assert.DoesNotContain(roots, x => x.Id == 880202);
        using var sheet = new OfficeOpenXml.ExcelPackage(await service.ExportFlatExcelAsync());
        var cells = sheet.Workbook.Worksheets.First().Cells;
        // Rows are read from 2 to the last used row, skipping the header; with a last row of 5 the
        // range is 2, 3, 4, 5. Column 1 holds a role id and column 4 its parent id, which is empty
        // for a root.
        var rows = Enumerable.Range(2, sheet.Workbook.Worksheets.First().Dimension.End.Row - 1).Select(r => (cells[r, 1].Text, cells[r, 4].Text)).ToList();
        Assert.Contains(("880202", "880201"), rows);
        // The root's row must come before its child's row in the flat export.
        Assert.True(rows.IndexOf(("880201", "")) < rows.IndexOf(("880202", "880201")));
    }
}
