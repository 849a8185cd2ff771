/*
 * Checks GetAuthTokenAsync, which posts the sign-in key to the Api server and reads the token and
 * its expiry. It stores them on the TaminDoctorSettings row of the doctor whose user has the given
 * national code. Doctors are saved directly through the fixture's ApplicationDbContext on the
 * shared database.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The insurer's token saved on a doctor's settings after the sign-in, on the external services' database.</summary>
[Collection("ExternalServices")]
public class EPresTaminOAuthTokenTests(ExternalServicesFixture fx)
{
    private async Task<Doctor> SaveDoctor(string nationalCode)
    {
        var context = fx.Get<ApplicationDbContext>();
        var doctor = new Doctor
        {
            MedicalSystemCode = "m1",
            Expertise = new Expertise { Title = "General", SpecializedModules = [] },
            User = new User { FirstName = "Reza", LastName = "Amini", NationalCode = nationalCode, UniqueId = Guid.NewGuid() }
        };
        context.Doctors.Add(doctor);
        await context.SaveChangesAsync();
        return doctor;
    }

    [Fact]
    public async Task The_token_is_fetched_by_key_saved_for_the_doctor_and_the_key_cleared()
    {
        // Ten characters of a new GUID give a national code that no other test's doctor holds.
        var nationalCode = Guid.NewGuid().ToString("N")[..10];
        var doctor = await SaveDoctor(nationalCode);
        // A pending entry is cached under the key, to show that the call removes it.
        fx.Get<ICacheService>().Set("key-1", "pending", 5);
        fx.Api.Answer(200, """{"data":{"token":"tk-1","expiredIn":"2030-01-02T03:04:05"}}""");

        await fx.Get<IEPresTaminOAuthService>().GetAuthTokenAsync("key-1", nationalCode, clinicId: null, officeId: null);

        var setting = await fx.Get<ApplicationDbContext>().TaminDoctorSettings.AsNoTracking().SingleAsync(x => x.DoctorId == doctor.Id);
        // The national code is also stored as the service delivery username.
        Assert.Equal(("tk-1", new DateTime(2030, 1, 2, 3, 4, 5), nationalCode), (setting.AuthToken, setting.AuthTokenExpireDate, setting.ServiceDeliveryUsername));
        Assert.Equal(("POST", "/TaminOAuth/GetAuthToken/key-1"), (fx.Api.Calls[0].Method, fx.Api.Calls[0].Path));
        Assert.False(fx.Get<ICacheService>().TryGetValue("key-1", out string _));

        fx.Api.Answer(200, """{"data":{"token":"tk-2","expiredIn":"2031-01-01T00:00:00"}}""");
        // A second sign-in for the same doctor, with a key that was never cached, overwrites the
        // one row instead of adding another.
        await fx.Get<IEPresTaminOAuthService>().GetAuthTokenAsync("key-2", nationalCode);
        var settings = await fx.Get<ApplicationDbContext>().TaminDoctorSettings.AsNoTracking().Where(x => x.DoctorId == doctor.Id).ToListAsync();
        Assert.Equal("tk-2", Assert.Single(settings).AuthToken);
    }

    [Fact]
    public async Task Nothing_is_saved_for_a_username_that_no_doctor_has()
    {
        // Counting before and after the call allows for rows that other tests have saved in the
        // same database.
        var before = await fx.Get<ApplicationDbContext>().TaminDoctorSettings.CountAsync();
        fx.Api.Answer(200, """{"data":{"token":"tk","expiredIn":"2030-01-01T00:00:00"}}""");

        // No user has this national code, so the token in the answer is dropped.
        await fx.Get<IEPresTaminOAuthService>().GetAuthTokenAsync("key-3", "no-such-user");

        Assert.Equal(before, await fx.Get<ApplicationDbContext>().TaminDoctorSettings.CountAsync());
    }
}
