/*
 * Checks the center service from the application factory. GetCenterId must read the clinic, center
 * and department from the request's claims and leave the office null when no office claim is
 * given. The center token must carry the office and center ids as claims and pass signature
 * validation with a secret key that the test sets in configuration.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using VelraNo.Application.Contracts.Services;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Application;

/// <summary>
/// The factory is shared across this class's tests; the second test builds a derived factory with
/// its own secret key setting.
/// </summary>
public class CenterServiceTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// The same string configures the app's signing key and validates the token; in UTF-8 it is 36
    /// bytes long.
    /// </summary>
    private const string SecretKey = "center-service-test-key-of-32-bytes!";

    /// <summary>
    /// The identity is given the "Bearer" authentication type, so it counts as authenticated. The
    /// context is set before the service is resolved.
    /// </summary>
    private ICenterService CenterServiceFor(IServiceScope scope, params Claim[] claims)
    {
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext =
            new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer")) };
        return scope.ServiceProvider.GetRequiredService<ICenterService>();
    }

    [Fact]
    public void GetCenterId_reads_the_center_from_the_request_claims()
    {
        using var scope = factory.Services.CreateScope();
        // There is no OfficeId claim, so the office comes back null while the numeric claims are
        // parsed into ints.
        var centerService = CenterServiceFor(scope, new Claim("ClinicId", "7"), new Claim("CenterId", "c0ffee"),
            new Claim("DepartmentId", "3"));

        var center = centerService.GetCenterId();

        Assert.Equal(7, center.ClinicId);
        Assert.Null(center.OfficeId);
        Assert.Equal("c0ffee", center.CenterId);
        Assert.Equal(3, center.DepartmentId);
    }

    [Fact]
    public void A_center_token_carries_the_center_and_is_signed_with_the_secret_key()
    {
        // Setting:SecretKey is overridden so the token is signed with a key the test knows.
        using var scope = factory.WithWebHostBuilder(b => b.UseSetting("Setting:SecretKey", SecretKey))
            .Services.CreateScope();
        var centerService = CenterServiceFor(scope);

        // Office 5 and center "c0ffee" must come back as claims; the null first argument must
        // leave out any ClinicId claim.
        var token = centerService.CreateCenterTokenAsync(new BaseCenterDto(null, 5) { CenterId = "c0ffee" });

        // Issuer and audience checks are off, so validation rests on the signature and the
        // handler's default lifetime check.
        var principal = new JwtSecurityTokenHandler().ValidateToken(token, new TokenValidationParameters
        {
            ValidateIssuer = false,
            ValidateAudience = false,
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(SecretKey))
        }, out _);
        Assert.Equal("5", principal.FindFirst("OfficeId")?.Value);
        Assert.Equal("c0ffee", principal.FindFirst("CenterId")?.Value);
        Assert.Null(principal.FindFirst("ClinicId"));
    }
}
