/*
 * Checks the automation client that posts new employees. The employee goes out as JSON, with AppId
 * and Secret headers taken from the fixture's settings. Without those settings the client sends
 * nothing and returns null. A rejection becomes a BadRequestException whose message is built from
 * the response and errors fields.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Integration;
using VelraNo.Application.Exceptions;

namespace VelraNo.Tests.ExternalServices;

[Collection("ExternalServices")]
public class IntegrateServiceTests(ExternalServicesFixture fx)
{
    private static AddIntegrationEmployeeDto Employee => new() { PersonalCode = "p-7", FirstName = "Sara", LastName = "Ahmadi" };

    [Fact]
    public async Task AddAutomationEmployee_posts_the_employee_with_the_app_credentials()
    {
        fx.Api.Answer(200, """{"employeeJobId":41}""");
        var result = await fx.Get<IIntegrateService>().AddAutomationEmployeeAsync(Employee);

        Assert.Equal(41, result.EmployeeJobId);
        var call = fx.Api.Calls[0];
        Assert.Equal(("POST", "/Integrate/AddEmployee", "app-1", "secret-1"), (call.Method, call.Path, call.Headers["AppId"], call.Headers["Secret"]));
        // The property is matched case-insensitively, so the check holds whatever casing the
        // serializer uses.
        Assert.Equal("p-7", JObject.Parse(call.Body).Properties().First(p => p.Name.Equals("PersonalCode", StringComparison.OrdinalIgnoreCase)).Value.ToString());
    }

    [Fact]
    public async Task Without_the_automation_settings_nothing_is_sent()
    {
        // A start without the fixture's settings, so the automation address and credentials are
        // missing.
        await using var bare = ExternalServicesFixture.Start(_ => { });
        fx.Api.Answer(200, "{}");

        // Resolved from the bare start's own container; Answer above cleared the calls, so an
        // empty list means no request left.
        Assert.Null(await bare.Services.CreateScope().ServiceProvider.GetRequiredService<IIntegrateService>().AddAutomationEmployeeAsync(Employee));
        Assert.Empty(fx.Api.Calls);
    }

    [Theory]
    [InlineData("""{"response":"duplicate code","errors":["e1"]}""", "duplicate codee1")]
    [InlineData("""{"response":["a","b"],"errors":["e1"]}""", "a be1")]
    public async Task A_rejection_in_either_error_shape_becomes_the_message(string body, string message)
    {
        fx.Api.Answer(400, body);
        var error = await Assert.ThrowsAsync<BadRequestException>(() => fx.Get<IIntegrateService>().AddAutomationEmployeeAsync(Employee));
        Assert.Equal(message, error.Message);
    }
}
