/*
 * Seeds one clinic with departments, doctors and their department links in a single save, then
 * reads three counts from the concrete LicenseService. Deleted departments and deleted links are
 * expected to drop out. A doctor linked to two departments is expected to count once.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Infrastructure.Services;
using VelraNo.Persistence.DataContext;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.License;

/// <summary>The center's department, doctor and without-login counts that the licence limits are held against.</summary>
[Collection("ExternalServices")]
public class LicenseServiceCountTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task Departments_and_signing_in_doctors_count_once_each_and_without_login_doctors_apart()
    {
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic { Name = "counts", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        // Local makers: each call builds a new department of the clinic, or a new doctor with a
        // new user and expertise.
        Department Department(bool deleted) => new() { Title = "d", Clinic = clinic, IsDelete = deleted };
        Doctor Doctor(bool withoutLogin) => new() { User = new User { UniqueId = Guid.NewGuid() }, MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" }, WithoutLogin = withoutLogin };
        var (first, second, doctor, noLogin) = (Department(false), Department(false), Doctor(false), Doctor(true));
        // Worked count: first and second plus one deleted department give 2. The doctor has two
        // links but counts 1, and the doctor whose only link is deleted counts 0. noLogin counts
        // only as a without-login doctor, giving 1.
        context.AddRange(Department(true),
            new DoctorDepartment { Doctor = doctor, Department = first }, new DoctorDepartment { Doctor = doctor, Department = second },
            new DoctorDepartment { Doctor = noLogin, Department = first }, new DoctorDepartment { Doctor = Doctor(false), Department = second, IsDelete = true });
        await context.SaveChangesAsync();

        // Public jobs of the class that CenterCanAddUserAsync holds against the licence limits.
        var license = (LicenseService)fx.Get<ILicenseService>();
        Assert.Equal(2, await license.GetCenterDepartmentCountAsync(clinic.Id, null));
        Assert.Equal(1, await license.GetCenterDoctorCountAsync(clinic.Id, null));
        Assert.Equal(1, await license.GetCenterWithoutLoginUserActiveCountAsync(clinic.Id, null));
    }
}
