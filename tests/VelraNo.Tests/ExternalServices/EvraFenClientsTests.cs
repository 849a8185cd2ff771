/*
 * Checks the municipality service-bus clients against the Api loopback server. The login path
 * always answers through Fixed, so every call first gets a token and then makes its own request,
 * which is answered from the queue; Sent picks out that one non-login call. The tests check paths,
 * the Bearer header, JSON body fields and the message thrown for each failure.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.ExternalServices.EvraFen.DTOs;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The municipality service-bus clients: a login for a token before every call, then the call.</summary>
[Collection("ExternalServices")]
public class EvraFenClientsTests
{
    /// <summary>
    /// The login path that the client posts its credentials to before each call.
    /// </summary>
    private const string Login = "/API/AM/Public/v1/Token/Login";
    private readonly ExternalServicesFixture _fx;

    /// <summary>
    /// This runs before each test, so a test that changes the login answer does not affect the next
    /// test.
    /// </summary>
    public EvraFenClientsTests(ExternalServicesFixture fx)
    {
        _fx = fx;
        fx.Api.Fixed[Login] = (200, """{"Token":"esb-token"}""");
    }

    /// <summary>
    /// Single fails if more than one non-login call was made.
    /// </summary>
    private Loopback.Call Sent => _fx.Api.Calls.Single(c => c.Path != Login);

    /// <summary>
    /// Field names are matched without regard to case, so the check holds whatever casing the
    /// client serializes with.
    /// </summary>
    private static string Field(string json, string name) =>
        JObject.Parse(json).Properties().First(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)).Value.ToString();

    [Fact]
    public async Task GetProfileByUsername_logs_in_then_posts_with_the_token()
    {
        _fx.Api.Answer(200, """{"NationalCode":"0012345678","FirstName":"Ali"}""");
        var profile = await _fx.Get<IEvraFenApiService>().GetProfileByUsernameAsync(new GetProfileByUsernameModel.Request("ali"));

        Assert.Equal(("0012345678", "Ali"), (profile.NationalCode, profile.FirstName));
        var login = _fx.Api.Calls.Single(c => c.Path == Login);
        // The login body carries the fixture's configured bus account.
        Assert.Equal(("esb-user", "esb-pass"), (Field(login.Body, "Username"), Field(login.Body, "Password")));
        Assert.Equal(("/api/CAS/GetProfileByUsername", "Bearer esb-token", "ali"), (Sent.Path, Sent.Headers["Authorization"], Field(Sent.Body, "Username")));
    }

    [Fact]
    public async Task GetProfileByNationalCode_posts_to_its_endpoint()
    {
        _fx.Api.Answer(200, "{}");
        var profile = await _fx.Get<IEvraFenApiService>().GetProfileByNationalCodeAsync(new GetProfileByNationalCodeModel.Request("0012345678"));

        Assert.NotNull(profile);
        Assert.Equal(("/api/CAS/GetProfileByNationalCode", "0012345678"), (Sent.Path, Field(Sent.Body, "NationalCode")));
    }

    [Fact]
    public async Task GetListOfUsers_returns_the_whole_list()
    {
        _fx.Api.Answer(200, """[{"Uid":1,"FullName":"A","Username":"a"},{"Uid":2,"FullName":"B","Username":"b"}]""");
        var users = await _fx.Get<IEvraFenApiService>().GetListOfUsersAsync();

        Assert.Equal([new(1, "A", "a"), new(2, "B", "b")], users);
        Assert.Equal("/api/CAS/GetListOfUsers", Sent.Path);
    }

    [Fact]
    public async Task Every_sms_job_sends_the_configured_account_over_the_callers()
    {
        var sms = _fx.Get<IEvraFenFarazSmsApiService>();
        // The list and pattern requests are made with GetUninitializedObject, which skips
        // constructors, so none of their fields are set.
        var jobs = new (string Path, Func<Task> Run)[]
        {
            ("GetCreadit", () => sms.GetCreaditAsync(new GetCreaditModel.Request { Username = "caller" })),
            ("SendSms", () => sms.SendSmsAsync(new SendSmsModel.Request("hi", "09120000000") { Username = "caller" })),
            ("SendSmsList", () => sms.SendSmsListAsync((SendSmsListModel.Request)RuntimeHelpers.GetUninitializedObject(typeof(SendSmsListModel.Request)))),
            ("SendSmsByPattern", () => sms.SendSmsByPatternAsync((SendSmsByPatternModel.Request)RuntimeHelpers.GetUninitializedObject(typeof(SendSmsByPatternModel.Request)))),
        };
        foreach (var (path, run) in jobs)
        {
            _fx.Api.Answer(200, "{}");
            await run();
            // Whatever Username the caller sets, the body carries the configured SMS account.
            Assert.Equal(("/api/FarazSMS/" + path, "sms-user", "sms-pass"), (Sent.Path, Field(Sent.Body, "Username"), Field(Sent.Body, "Password")));
        }
    }

    [Fact]
    public async Task Without_the_sms_account_nothing_is_sent()
    {
        // This host sets only the bus address and has no SMS account.
        await using var bare = ExternalServicesFixture.Start(b => b.UseSetting("EvraFen:EsbBaseUrl", _fx.Api.Url));
        _fx.Api.Answer(200, "{}");
        var sms = bare.Services.GetService(typeof(IEvraFenFarazSmsApiService)) as IEvraFenFarazSmsApiService;

        var error = await Assert.ThrowsAsync<BadRequestException>(() => sms!.GetCreaditAsync(new GetCreaditModel.Request()));
        Assert.Equal("تنظیمات سامانه پیامکی فراز به درستی انجام نشده است", error.Message);
        // The check runs before any request, so the server records no call, not even a login.
        Assert.Empty(_fx.Api.Calls);
    }

    [Fact]
    public async Task Every_insurance_job_posts_its_request_to_its_endpoint()
    {
        var insurance = _fx.Get<IEvraFenInsuranceApiService>();
        string[] underPersonnelInsurance = ["GetDetailUser", "GetTheRemainingAmountOfAllDocuments"];
        // Every method of the interface is called by reflection with an uninitialized request of
        // its first parameter's type, so a new method is covered without changing this test.
        foreach (var job in typeof(IEvraFenInsuranceApiService).GetMethods())
        {
            _fx.Api.Answer(200, """{"ok":true}""");
            var request = RuntimeHelpers.GetUninitializedObject(job.GetParameters()[0].ParameterType);
            // The cast requires each method to return Task<object>.
            var result = await (Task<object>)job.Invoke(insurance, [request])!;

            // The endpoint name is the method name without "Async". The two names listed above
            // live under PersonnelInsurance, and the rest under InsurancePersonnel.
            var name = job.Name[..^"Async".Length];
            var controller = underPersonnelInsurance.Contains(name) ? "PersonnelInsurance" : "InsurancePersonnel";
            Assert.Equal(($"/api/{controller}/{name}", "Bearer esb-token"), (Sent.Path, Sent.Headers["Authorization"]));
            Assert.Equal("True", ((JObject)result)["ok"]!.ToString());
        }
    }

    [Theory]
    [InlineData(401, "احراز هویت در سرور شهرداری انجام نشد")]
    [InlineData(404, "اطلاعات مورد نظر در سرویس شهرداری یافت نشد")]
    [InlineData(500, "خطایی در سرور شهرداری رخ داده است")]
    public async Task A_failed_call_is_reported_by_its_status(int status, string message)
    {
        // The login still succeeds; the status under test is that of the job's own answer.
        _fx.Api.Answer(status, "{}");
        var error = await Assert.ThrowsAsync<BadRequestException>(() => _fx.Get<IEvraFenApiService>().GetListOfUsersAsync());
        Assert.Equal(message, error.Message);
    }

    [Fact]
    public async Task A_refused_login_stops_the_call_with_the_servers_text()
    {
        _fx.Api.Answer(200, "[]");
        // Fixed[Login] now refuses, so the queued list answer is never used.
        _fx.Api.Fixed[Login] = (403, "locked");

        var error = await Assert.ThrowsAsync<BadRequestException>(() => _fx.Get<IEvraFenApiService>().GetListOfUsersAsync());
        // The message ends with the server's body text.
        Assert.Equal("احراز هویت با خطا مواجه شد locked", error.Message);
        Assert.DoesNotContain(_fx.Api.Calls, c => c.Path != Login);
    }
}
