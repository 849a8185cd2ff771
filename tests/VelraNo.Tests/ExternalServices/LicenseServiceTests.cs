/*
 * Checks the licence counts and the licence center's membership lookups against the fixture's
 * database. The first test builds one clinic with two departments and links of each kind: doctor,
 * secretary, assistant and employee. Among them are a deleted link and people marked as not
 * signing in, and the test reads the counts and lookups for that clinic. The second test signs in
 * a new user. Updating a center's user numbers is refused until that user is an accountant, and
 * then a clinic id that matches nothing is refused with its own message.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.License;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The center's staff counts that the licence limits are held against, and the licence center's lookups.</summary>
[Collection("ExternalServices")]
public class LicenseServiceTests(ExternalServicesFixture fx)
{
    private async Task<T> Save<T>(T entity) where T : class
    {
        // Each Save resolves a new context from a new scope and saves at once, so the entity's id
        // is set on return and later links can use it.
        var context = fx.Get<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }

    /// <summary>
    /// The national code is the first ten hex digits of a new Guid, keeping people distinct across
    /// runs that share the database.
    /// </summary>
    private static User Person() => new() { FirstName = "Reza", LastName = "Kia", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    /// <summary>
    /// The Expertise is created with each doctor, so no existing row is needed.
    /// </summary>
    private static Doctor Doctor(bool withoutLogin) => new() { User = Person(), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" }, WithoutLogin = withoutLogin };

    [Fact]
    public async Task Each_person_counts_once_who_signs_in_is_counted_apart_and_no_licence_admits_no_one()
    {
        var clinic = await Save(new Clinic { Name = "count", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } });
        var first = await Save(new Department { Title = "one", ClinicId = clinic.Id });
        var second = await Save(new Department { Title = "two", ClinicId = clinic.Id });
        var doctor = await Save(Doctor(false));
        var noLoginDoctor = await Save(Doctor(true));
        await Save(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = first.Id });
        // The same doctor in a second department of the clinic; the counts must still take him
        // once.
        await Save(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = second.Id });
        await Save(new DoctorDepartment { DoctorId = noLoginDoctor.Id, DepartmentId = first.Id });
        var secretary = await Save(Person());
        // A secretary link marked deleted: still found in the clinic below, but reported as
        // deleted.
        await Save(new SecretaryDepartment { SecretaryId = secretary.Id, DepartmentId = first.Id, IsDelete = true });
        var assistant = await Save(Person());
        await Save(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = first.Id, PersonnelNumber = "7" });
        // The assistant's no-login flag sits on a per-clinic detail row, not on the department
        // link.
        await Save(new AssistantDetail { AssistantId = assistant.Id, ClinicId = clinic.Id, WithoutLogin = true });
        // An employee tied to the clinic directly, with no department.
        await Save(new EmployeeCenter { Employee = Person(), ClinicId = clinic.Id });

        var license = fx.Get<ILicenseService>();
        // Five people are linked, the doctor twice; the doctor and assistant created as
        // WithoutLogin are the ones who don't sign in.
        Assert.Equal(2, await license.GetCenterUserActiveCountAsync(clinic.Id, null));
        Assert.Equal(4, await license.GetCenterUserCountAsync(clinic.Id, null));
        // Without a licence every limit is zero, so a center with staff may add no one.
        var refused = await Assert.ThrowsAsync<BadRequestException>(() => license.CenterCanAddUserAsync(new BaseCenterDto(clinic.Id, null)));
        // The refusal names the center: the clinic's Name, "count", appears in brackets.
        Assert.Contains("[count]", refused.Message);

        var center = fx.Get<IVelranoLicenseCenterService>();
        // The licence center's active count agrees with the licence service's count for the same
        // clinic.
        Assert.Equal(2, await center.GetNumberOfActiveUsersAsync(new BaseCenterDto(clinic.Id, null)));
        Assert.True(await center.IsDoctorExistInClinicAsync(doctor.Id, clinic.Id));
        // The clinic's id used as an office id finds nothing, so clinic and office links are
        // looked up apart.
        Assert.False(await center.IsDoctorExistInOfficeAsync(doctor.Id, clinic.Id));
        Assert.False(await center.IsDoctorDeletedAsync(new IsDoctorDeletedDto(clinic.Id, null, doctor.Id)));
        Assert.True(await center.IsSecretaryExistInClinicAsync(secretary.Id, clinic.Id));
        Assert.False(await center.IsSecretaryExistInOfficeAsync(secretary.Id, clinic.Id));
        Assert.True(await center.IsSecretaryDeletedAsync(new IsSecretaryDeletedDto(clinic.Id, null, secretary.Id)));
        Assert.True(await center.IsAssistantExistInClinicAsync(assistant.Id, clinic.Id));
        Assert.False(await center.IsAssistantExistInOfficeAsync(assistant.Id, clinic.Id));
        Assert.False(await center.IsAssistantDeletedAsync(new IsAssistantDeletedDto(clinic.Id, null, assistant.Id)));
    }

    [Fact]
    public async Task Only_an_accountant_updates_a_centers_user_numbers_and_an_unknown_center_is_refused()
    {
        var user = await Save(Person());
        // An empty Authorization header; the user comes only from the NameIdentifier claim set
        // next.
        fx.AsRequest("");
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, user.Id.ToString())]));
        var license = fx.Get<ILicenseService>();

        // Before the user has the accountant type, the update is refused whatever the clinic.
        await Assert.ThrowsAsync<BadRequestException>(() => license.UpdateNumberOfCenterSystemUsersAsync(new() { ClinicId = int.MaxValue }));
        await Save(new UserType { UserId = user.Id, UserTypeId = AppUserType.Accountant });
        // As an accountant the user passes that check, and the refusal now comes from the clinic
        // lookup, since int.MaxValue matches no clinic.
        var unknown = await Assert.ThrowsAsync<BadRequestException>(() => license.UpdateNumberOfCenterSystemUsersAsync(new() { ClinicId = int.MaxValue }));
        Assert.Equal("اطلاعات کلینیک یافت نشد", unknown.Message);
        // An account status check for a clinic that doesn't exist is refused too.
        await Assert.ThrowsAsync<BadRequestException>(() => license.CheckAccountStatusAsync(null, int.MaxValue));
    }
}
