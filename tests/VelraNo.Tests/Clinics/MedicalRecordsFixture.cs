/*
 * Fixture for the "MedicalRecords" test collection that builds throwaway users, receptions and
 * doctors and opens per-request service scopes with a caller address set. It passes its own name
 * to GroupFixture and uses that base for SaveAsync and Scope.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

public sealed class MedicalRecordsFixture() : GroupFixture("velrano_medical_records")
{
    /// <summary>
    /// A new Guid gives each user a different ten-character national code and unique id; the user
    /// type defaults to Patient.
    /// </summary>
    public static User NewUser(AppUserType type = AppUserType.Patient) => new()
    {
        FirstName = "Test", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    public Task<Reception> Reception()
    {
        var user = NewUser();
        // The same new user is both the patient's user and the reception's creator.
        return SaveAsync(new Reception { Patient = new Patient { User = user }, Creator = user, ReceptionDate = DateTime.Now });
    }

    public Task<Doctor> Doctor() => SaveAsync(new Doctor { MedicalSystemCode = "9", User = NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } });

    /// <summary>
    /// A request of the user of the office, from this machine (history logs read the caller's address).
    /// </summary>
    public IServiceScope Request(int? officeId = null, int userId = 0)
    {
        // Scope takes the user id first and the office id second, the reverse of this method's
        // parameters.
        var scope = Scope(userId, officeId);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }
}

/// <summary>
/// xUnit shares one fixture instance among all test classes marked [Collection("MedicalRecords")].
/// </summary>
[CollectionDefinition("MedicalRecords")]
public class MedicalRecordsCollection : ICollectionFixture<MedicalRecordsFixture>;
