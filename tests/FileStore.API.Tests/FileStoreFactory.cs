using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;

namespace FileStore.API.Tests;

/// <summary>
/// The program as it starts, on a temp SQLite file through the stand-in (set by settings).
/// </summary>
public class FileStoreFactory : WebApplicationFactory<Program>
{
    readonly string _database = Path.Combine(Path.GetTempPath(), $"filestore-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder) =>
        builder.ConfigureAppConfiguration((_, configuration) => configuration.AddInMemoryCollection(new Dictionary<string, string>
        {
            ["ConnectionStrings:FileStoreConnection"] = $"Data Source={_database}",
            ["Database:Provider"] = "Sqlite"
        }));

    /// <summary>
    /// A client whose bearer token, signed with the program's Jwt settings, names the center (its
    /// unique id, a Guid as VelraNo writes it, made of the number).
    /// </summary>
    public HttpClient ClientOf(int centerId)
    {
        var settings = Services.GetRequiredService<IConfiguration>();
        var token = new JwtSecurityToken(settings["Jwt:Issuer"], null,
            [new Claim("CenterId", new Guid(centerId, 0, 0, new byte[8]).ToString()), new Claim("ClinicId", "3")], null, DateTime.UtcNow.AddMinutes(5),
            new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(settings["Jwt:Key"])), SecurityAlgorithms.HmacSha256));
        var client = CreateClient();
        client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", new JwtSecurityTokenHandler().WriteToken(token));
        return client;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        SqliteConnection.ClearAllPools();
        File.Delete(_database);
    }
}
