using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using OfficeOpenXml;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Rows the clinic tests save first, a request scope of an office's user, and the text of an Excel export.
/// </summary>
public static class Seed
{
    public static User NewUser(AppUserType type) => new()
    {
        FirstName = "Test", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid(),
        UserTypes = [new UserType { UserTypeId = type }]
    };

    public static Task<User> User(this ClinicsFixture fx, AppUserType type = AppUserType.Admin) => fx.SaveAsync(NewUser(type));

    public static Task<Office> Office(this ClinicsFixture fx) => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    public static Task<Patient> Patient(this ClinicsFixture fx) => fx.SaveAsync(new Patient { User = NewUser(AppUserType.Patient) });

    /// <summary>
    /// A request of the user of the office, from this machine (history logs read the caller's address).
    /// </summary>
    public static IServiceScope Request(this ClinicsFixture fx, int? officeId, int userId = 0)
    {
        var scope = fx.Scope(userId, officeId);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    public static T Get<T>(this IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// The texts of the first sheet's cells.
    /// </summary>
    public static List<string> Cells(MemoryStream stream)
    {
        using var package = new ExcelPackage(new MemoryStream(stream.ToArray()));
        var sheet = package.Workbook.Worksheets.First();
        return sheet.Dimension == null ? [] : sheet.Cells[sheet.Dimension.Address].Select(x => x.Text).ToList();
    }
}
