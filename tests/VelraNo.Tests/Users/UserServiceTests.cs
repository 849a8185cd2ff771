/*
 * Tests the user service: adding users with normalized fields and salted password hashes, and
 * editing under national-code uniqueness. It also covers building login and current-user info from
 * user types, doctors and departments, listing a center's users, lookups by national code, role
 * checks, and reading the user type from a bearer token. Tests seed rows through the shared Users
 * fixture and open a scope with an optional user id and clinic id. The service takes the current
 * user and clinic from that scope, and in the last test the user type from the Authorization
 * header of the scope's HttpContext.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class UserServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// Every user gets the same password and the Secretary type; the user name gains a leading
    /// space and upper case, and the national code is the Persian digits "۱۲" followed by the
    /// name's length, so "adduser" gives 127, "salt" 124, "salted" 126 and "avataruser" 1210,
    /// keeping the codes distinct.
    /// </summary>
    private static UserForCreateDto NewUser(string name) => new()
    {
        UserName = " " + name.ToUpper(), NationalCode = "۱۲" + name.Length, FirstName = name, Mobile = "0912",
        Password = "secret", UserType = AppUserType.Secretary
    };

    [Fact]
    public async Task A_new_user_is_saved_with_a_hashed_password_and_its_type_in_the_center_and_names_stay_unique()
    {
        var clinic = await fixture.ClinicAsync("users");
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();

        var user = await service.AddAsync(NewUser("adduser"));

        var saved = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Users.AsNoTracking()
            .Include(x => x.UserTypes).SingleAsync(x => x.Id == user.Id);
        // The stored name is trimmed and lower-cased, and the Persian digits become Latin ones, so
        // " ADDUSER" is saved as "adduser" with national code "127".
        Assert.Equal("adduser", saved.UserName);
        Assert.Equal("127", saved.NationalCode);
        // The stored password is not "secret" itself but a value that VerifyPassword accepts for
        // it.
        Assert.True("secret".VerifyPassword(saved.Password));
        Assert.NotEqual(Guid.Empty, saved.UniqueId);
        // Exactly one user type row is written: Secretary, in the scope's clinic.
        var type = Assert.Single(saved.UserTypes);
        Assert.Equal((AppUserType.Secretary, clinic.Id), (type.UserTypeId, type.ClinicId));
        // Adding the same NewUser again throws BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(NewUser("adduser")));
    }

    [Fact]
    public async Task Two_users_added_with_one_password_are_stored_as_two_values_each_read_by_that_password()
    {
        var clinic = await fixture.ClinicAsync("users-salt");
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();

        // Both users are added one after the other with the same password; their stored values
        // differ, yet each verifies against "secret", so equal inputs do not give equal stored
        // values.
        var (first, second) = (await service.AddAsync(NewUser("salt")), await service.AddAsync(NewUser("salted")));

        Assert.NotEqual(first.Password, second.Password);
        Assert.True("secret".VerifyPassword(first.Password) && "secret".VerifyPassword(second.Password));
    }

    [Fact]
    public async Task An_edit_may_not_take_another_users_national_code()
    {
        var other = await fixture.SaveAsync(new User { UserName = "taken", NationalCode = "5550001111" });
        var user = await fixture.SaveAsync(new User { UserName = "editme", NationalCode = "5550002222" });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();

        // Taking another user's national code throws, and the second edit shows the name
        // lower-cased and the Persian-digit code stored as 5550003333.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.UpdateAsync(new UserForEditDto { Id = user.Id, UserName = "editme", NationalCode = other.NationalCode }));
        await service.UpdateAsync(new UserForEditDto { Id = user.Id, UserName = "Edited", NationalCode = "۵۵۵۰۰۰۳۳۳۳" });

        var saved = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Users.AsNoTracking().SingleAsync(x => x.Id == user.Id);
        Assert.Equal(("edited", "5550003333"), (saved.UserName, saved.NationalCode));
    }

    [Fact]
    public async Task The_login_info_of_a_doctor_holds_the_clinics_of_its_departments()
    {
        var clinic = await fixture.ClinicAsync("login");
        var department = await fixture.SaveAsync(new Department { Title = "heart", ClinicId = clinic.Id });
        var user = await fixture.SaveAsync(new User { UserName = "logindoctor", FirstName = "dr" });
        await fixture.SaveAsync(new UserType { UserId = user.Id, UserTypeId = AppUserType.Doctor, ClinicId = clinic.Id });
        // Setting the automation user name and password is what makes HasAutomation true in the
        // login info.
        var doctor = await fixture.SaveAsync(new Doctor { UserId = user.Id, MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" }, AutomationUsername = "a", AutomationPassword = "p" });
        // The doctor reaches the clinic only through this department, and the login info lists
        // that clinic with its name, IsClinic true and the department "heart".
        await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        using var scope = fixture.Scope(user.Id);
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();

        var info = await service.GetUserInfoForLoginAsync(user.Id);

        Assert.True(info.HasAutomation);
        var type = Assert.Single(info.UserTypes);
        // The single user type entry carries the Doctor type together with the doctor's own id.
        Assert.Equal((AppUserType.Doctor, doctor.Id), (type.Id, type.DoctorId));
        var center = Assert.Single(type.Centers);
        Assert.Equal((clinic.Id, "login", true), (center.Id, center.Name, center.IsClinic));
        Assert.Equal("heart", Assert.Single(center.Departments).Title);
        // A user id with no row throws.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetUserInfoForLoginAsync(int.MaxValue));
    }

    [Fact]
    public async Task Only_a_super_admin_passes_the_super_admin_check()
    {
        var admin = await fixture.SaveAsync(new User { UserName = "superadmin" });
        await fixture.SaveAsync(new UserType { UserId = admin.Id, UserTypeId = AppUserType.SuperAdmin });
        var doctor = await fixture.SaveAsync(new User { UserName = "notadmin" });
        await fixture.SaveAsync(new UserType { UserId = doctor.Id, UserTypeId = AppUserType.Doctor });

        // Each user gets its own disposed scope; the super admin passes without a message
        // argument, and the doctor's failure carries exactly the message passed in.
        using (var scope = fixture.Scope(admin.Id))
            await scope.ServiceProvider.GetRequiredService<IUserService>().ValidateUserIsSuperAdmin();
        using (var scope = fixture.Scope(doctor.Id))
        {
            var error = await Assert.ThrowsAsync<BadRequestException>(() =>
                scope.ServiceProvider.GetRequiredService<IUserService>().ValidateUserIsSuperAdmin("no"));
            Assert.Equal("no", error.Message);
        }
    }

    [Fact]
    public async Task The_center_users_list_counts_the_doctors_of_the_centers_departments()
    {
        var clinic = await fixture.ClinicAsync("list");
        var department = await fixture.SaveAsync(new Department { Title = "list", ClinicId = clinic.Id });
        var user = await fixture.SaveAsync(new User { UserName = "listdoctor", FirstName = "a", LastName = "b", Gender = Gender.Female });
        var doctor = await fixture.SaveAsync(new Doctor { UserId = user.Id, MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });
        await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        using var scope = fixture.Scope(clinicId: clinic.Id);

        // Default paging parameters give one row for the clinic: the doctor, found through its
        // department with no UserType row saved, shown as Doctor with full name "a b" and the
        // gender text "زن" for Female.
        var page = await scope.ServiceProvider.GetRequiredService<IUserService>()
            .GetCenterUsersDetailAsync(new GetCenterUsersDetailPagedParamsRequestDto());

        var row = Assert.Single(page.List);
        Assert.Equal((user.Id, "a b", (int)AppUserType.Doctor, "زن"), (row.UserId, row.FullName, row.UserTypeId, row.Gender));
        Assert.Equal(1, page.Pagination.TotalCount);
    }

    [Fact]
    public async Task A_posted_default_avatar_leaves_the_user_without_a_picture()
    {
        using var scope = fixture.Scope();
        var dto = NewUser("avataruser");
        // RenderAvatar on null bytes yields the default Male picture, and posting that picture
        // leaves the saved user's Picture null.
        dto.Picture = ((byte[])null).RenderAvatar(Gender.Male);

        var user = await scope.ServiceProvider.GetRequiredService<IUserService>().AddAsync(dto);

        Assert.Null(user.Picture);
    }

    [Fact]
    public async Task The_current_users_info_holds_its_types_and_its_providers_in_the_clinic()
    {
        var clinic = await fixture.ClinicAsync("user-info");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "info", User = new User { FirstName = "Ava", LastName = "N" }, Expertise = new Expertise { Title = "e" } });
        // The same user holds both Doctor and Secretary types in the clinic.
        await fixture.SaveAsync(new UserType { UserId = doctor.UserId, UserTypeId = AppUserType.Doctor, ClinicId = clinic.Id });
        await fixture.SaveAsync(new UserType { UserId = doctor.UserId, UserTypeId = AppUserType.Secretary, ClinicId = clinic.Id });
        using var scope = fixture.Scope(doctor.UserId, clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();

        var info = await service.GetUserInfoAsync();

        Assert.Equal((doctor.UserId, "Ava N", false), (info.UserId, info.FullName, info.IsSuperAdmin));
        Assert.Equal([AppUserType.Doctor, AppUserType.Secretary], info.UserTypes.Order());
        // Providers map each type to an id: the doctor's row id for Doctor and the user id for
        // Secretary.
        Assert.Contains(info.Providers, x => x.UserTypeId == AppUserType.Doctor && x.ProviderId == doctor.Id);
        Assert.Contains(info.Providers, x => x.UserTypeId == AppUserType.Secretary && x.ProviderId == doctor.UserId);
        // A scope whose user id has no row makes GetUserInfoAsync throw.
        using var nobody = fixture.Scope(int.MaxValue, clinic.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => nobody.ServiceProvider.GetRequiredService<IUserService>().GetUserInfoAsync());
    }

    [Fact]
    public async Task The_centers_users_are_its_doctors_and_employees_each_once_active_or_not()
    {
        var clinic = await fixture.ClinicAsync("center-users");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "cu", User = new User { FirstName = "Doc" }, Expertise = new Expertise { Title = "e" } });
        await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
        // The doctor is linked through the department and also through EmployeeCenter, yet the
        // list returns it once; the employee's EmployeeCenter row is soft-deleted.
        await fixture.SaveAsync(new EmployeeCenter { EmployeeId = doctor.UserId, ClinicId = clinic.Id });
        var employee = await fixture.SaveAsync(new User { FirstName = "Emp" });
        await fixture.SaveAsync(new EmployeeCenter { EmployeeId = employee.Id, ClinicId = clinic.Id, IsDelete = true });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();
        var center = new BaseCenterDto(clinic.Id, null);

        // With the center as constructed, both users come back, the deleted employee included;
        // setting IsDelete to false drops that employee.
        Assert.Equal([doctor.UserId, employee.Id], (await service.GetCenterUsersAsync(center)).Select(x => x.Id).Order());
        center.IsDelete = false;
        Assert.Equal(doctor.UserId, Assert.Single(await service.GetCenterUsersAsync(center)).Id);
    }

    [Fact]
    public async Task A_user_is_found_by_national_code_a_free_random_code_is_made_and_removing_an_admin_is_refused()
    {
        var clinic = await fixture.ClinicAsync("user-codes");
        var user = await fixture.SaveAsync(new User { FirstName = "coded", NationalCode = "4441110001" });
        await fixture.SaveAsync(new UserType { UserId = user.Id, UserTypeId = AppUserType.Nurse, ClinicId = clinic.Id });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();

        // The lookup by clinic and national code returns the user with its single Nurse type.
        var found = await service.FindUserByNationalCodeAsync(clinic.Id, null, "4441110001");
        Assert.Equal((user.Id, AppUserType.Nurse), (found.Id, Assert.Single(found.UserTypes).UserTypeId));
        Assert.Equal(user.Id, (await service.GetUserByNationalCodeAsync("4441110001")).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetUserByNationalCodeAsync("no-such-code"));
        // The generated code is twelve digits and no saved user already has it.
        var code = await service.GenerateUniqueRandomNationalCode();
        Assert.Matches("^[0-9]{12}$", code);
        Assert.False(await fixture.Context(scope).Users.AnyAsync(x => x.NationalCode == code));
        // RemoveAdminAsync with an empty DTO throws.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveAdminAsync(new RemoveAdminDto()));
        Assert.True(UserService.IsValidNationalCode("x"));
    }

    [Fact]
    public async Task The_access_checks_pass_only_the_types_they_name()
    {
        var clinic = await fixture.ClinicAsync("user-access");
        var admin = await fixture.SaveAsync(new User { FirstName = "admin" });
        await fixture.SaveAsync(new UserType { UserId = admin.Id, UserTypeId = AppUserType.SuperAdmin });
        await fixture.SaveAsync(new EmployeeCenter { EmployeeId = admin.Id, ClinicId = clinic.Id });
        var doctor = await fixture.SaveAsync(new User { FirstName = "doctor" });
        await fixture.SaveAsync(new UserType { UserId = doctor.Id, UserTypeId = AppUserType.Doctor });
        var software = await fixture.SaveAsync(new User { FirstName = "software" });
        await fixture.SaveAsync(new UserType { UserId = software.Id, UserTypeId = AppUserType.SuperAdminSoftware });
        var center = new BaseCenterDto(clinic.Id, null);

        // The SuperAdmin user, also an employee of the clinic, passes the super admin, admin and
        // admin-or-doctor checks but not the doctor check, and CurrentUserId and IsAuthenticated
        // reflect the scope's user.
        using (var scope = fixture.Scope(admin.Id))
        {
            var service = scope.ServiceProvider.GetRequiredService<IUserService>();
            await service.ValidateUserIsSuperAdmin();
            await service.ValidateUserIsAdmin();
            await service.ValidateUserIsAdmin_Doctor();
            await Assert.ThrowsAsync<BadRequestException>(() => service.ValidateUserIsDoctor());
            Assert.Equal((admin.Id, true), (service.CurrentUserId(), service.IsAuthenticated()));
            // IsAdminAsync is true for the admin in this center and false for the doctor.
            Assert.True(await service.IsAdminAsync(admin.Id, center));
            Assert.False(await service.IsAdminAsync(doctor.Id, center));
            Assert.False(await service.IsSuperAdminAsync(admin.Id));
            Assert.True(await service.IsSuperAdminAsync(software.Id));
        }
        // The doctor passes the admin-or-doctor and doctor checks but fails the super admin check,
        // with its message, and the admin check.
        using (var scope = fixture.Scope(doctor.Id))
        {
            var service = scope.ServiceProvider.GetRequiredService<IUserService>();
            await service.ValidateUserIsAdmin_Doctor();
            await service.ValidateUserIsDoctor();
            Assert.Equal("only admins", (await Assert.ThrowsAsync<BadRequestException>(() => service.ValidateUserIsSuperAdmin("only admins"))).Message);
            await Assert.ThrowsAsync<BadRequestException>(() => service.ValidateUserIsAdmin());
        }
        // The SuperAdminSoftware type does not pass the admin-or-doctor check.
        using (var scope = fixture.Scope(software.Id))
            await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IUserService>().ValidateUserIsAdmin_Doctor());
    }

    [Fact]
    public void The_current_user_type_is_read_from_the_actor_claim_of_the_bearer_token()
    {
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IUserService>();
        var request = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Request;
        // Token writes an unsigned JWT holding only the given claims and prefixes it with Bearer
        // for the Authorization header.
        string Token(params Claim[] claims) => "Bearer " + new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: claims));

        // Before any Authorization header is set, TryGetCurrentUserTypeId returns null.
        Assert.Null(((UserService)service).TryGetCurrentUserTypeId());
        // An Actor claim holding the enum name "Nurse" is read as AppUserType.Nurse by both
        // methods.
        request.Headers.Authorization = Token(new Claim(ClaimTypes.Actor, nameof(AppUserType.Nurse)));
        Assert.Equal((AppUserType.Nurse, AppUserType.Nurse), (service.CurrentUserTypeId(), ((UserService)service).TryGetCurrentUserTypeId()));
        // A token without an Actor claim makes CurrentUserTypeId throw, while
        // TryGetCurrentUserTypeId returns null.
        request.Headers.Authorization = Token(new Claim(ClaimTypes.Name, "x"));
        Assert.Throws<BadRequestException>(() => service.CurrentUserTypeId());
        Assert.Null(((UserService)service).TryGetCurrentUserTypeId());
    }
}
