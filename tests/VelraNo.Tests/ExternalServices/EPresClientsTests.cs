/*
 * Checks the e-prescription drug and para-clinic clients against the fixture's loopback servers,
 * where Api is the first address and Backup the second. Each test queues an answer and makes one
 * call. It then inspects the recorded method, path, query, headers or body, or the exception
 * thrown for an error answer.
 */
using System.Text;
using Newtonsoft.Json.Linq;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.Drugs;
using VelraNo.Application.DTOs.Responses.ParaClinics;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.ArmedForces.DTOs;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The e-prescription service clients that need no database: drugs and para-clinic search.</summary>
[Collection("ExternalServices")]
public class EPresClientsTests
{
    private readonly ExternalServicesFixture _fx;
    /// <summary>
    /// A page of two empty items with totalCount 2; each list test checks that both items come
    /// back.
    /// </summary>
    private const string Page = """{"data":{"list":[{},{}],"pagination":{"totalCount":2}}}""";

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. The request
    /// carries a center token for center-9, and Backup answers 200 unless a test queues something
    /// else.
    /// </summary>
    public EPresClientsTests(ExternalServicesFixture fx)
    {
        _fx = fx;
        var token = fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "center-9", ClinicId = 3 }).Token;
        fx.AsRequest("Bearer " + token);
        fx.Backup.Answer(200, "{}");
    }

    [Fact]
    public async Task GetDrugs_searches_with_the_filters_given_and_the_callers_center()
    {
        _fx.Api.Answer(200, Page);
        // Format is only whitespace, so it is left out of the query checked below.
        var page = await _fx.Get<IEPresDrugsServiceApi>().GetDrugsAsync(new SearchDrugsParamters { FullName = "amoxi", Format = " ", PageNumber = 1, PageSize = 5 });

        Assert.Equal(2, page.List.Count);
        var call = _fx.Api.Calls.Single();
        Assert.Equal(("GET", "/api/drugs", "?FullName=amoxi&PageNumber=1&PageSize=5"), (call.Method, call.Path, call.Query));
        // Authorization is the Base64 of the configured secret's UTF-8 bytes, not the caller's
        // token, while CenterId comes from the token's claims.
        Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes("<EPRES_API_SECRET>")), call.Headers["Authorization"]);
        Assert.Equal("center-9", call.Headers["CenterId"]);
    }

    [Fact]
    public async Task GetArmedForcesServices_posts_the_search()
    {
        _fx.Api.Answer(200, Page);
        var page = await _fx.Get<IEPresDrugsServiceApi>().GetArmedForcesServices(new ArmedForcedGetServicesModel.Request { FullName = "visit" });

        Assert.Equal(2, page.List.Count);
        var call = _fx.Api.Calls.Single();
        // This search is a POST whose JSON body carries FullName.
        Assert.Equal(("POST", "/api/drugs/GetArmedForcesServices", "visit"), (call.Method, call.Path, JObject.Parse(call.Body)["FullName"]!.ToString()));
    }

    [Fact]
    public async Task GetTaminParaClinics_searches_the_tamin_list()
    {
        _fx.Api.Answer(200, Page);
        var page = await _fx.Get<IEPresParaClinicsServiceApi>().GetTaminParaClinics(new SearchTaminParaClinicsParams { SrvCode = "801", PageNumber = 2, PageSize = 10 });

        Assert.Equal(2, page.List.Count);
        Assert.Equal(("/api/ParaClinics/Tamin", "?SrvCode=801&PageNumber=2&PageSize=10"), (_fx.Api.Calls[0].Path, _fx.Api.Calls[0].Query));
    }

    [Fact]
    public async Task An_unavailable_first_address_falls_back_to_the_second_but_a_server_error_does_not()
    {
        var drugs = _fx.Get<IEPresDrugsServiceApi>();
        // 503 counts as unavailable, so the Backup answer is used and Backup is called once.
        _fx.Api.Answer(503, "{}");
        _fx.Backup.Answer(200, Page);
        Assert.Equal(2, (await drugs.GetDrugsAsync(new SearchDrugsParamters())).List.Count);
        Assert.Single(_fx.Backup.Calls);

        // 500 is a server error, so there is no fallback and the caller gets the fixed message
        // asserted below.
        _fx.Api.Answer(500, "{}");
        _fx.Backup.Answer(200, Page);
        var error = await Assert.ThrowsAsync<BadRequestException>(() => drugs.GetDrugsAsync(new SearchDrugsParamters()));
        Assert.Equal("خطایی در سرور نسخه نویسی رخ داده است", error.Message);
        Assert.Empty(_fx.Backup.Calls);
    }

    [Fact]
    public async Task Only_the_client_part_of_each_error_reaches_the_caller_with_the_data_if_any()
    {
        var drugs = _fx.Get<IEPresDrugsServiceApi>();
        _fx.Api.Answer(400, """{"errors":["Bad input$NullRef at X","Too long"]}""");
        var error = await Assert.ThrowsAsync<BadRequestException>(() => drugs.GetDrugsAsync(new SearchDrugsParamters()));
        // Each error keeps only the text before '$', and the parts are joined by commas; for
        // example "Bad input$NullRef at X" becomes "Bad input".
        Assert.Equal(("Bad input,Too long", typeof(BadRequestException)), (error.Message, error.GetType()));

        _fx.Api.Answer(400, """{"errors":["Captcha needed$"],"data":{"captcha":"x1"}}""");
        // When the answer also has data, a different exception type is thrown and the data travels
        // in Model.Data.
        var withData = await Assert.ThrowsAsync<BadRequestWithDataException>(() => drugs.GetDrugsAsync(new SearchDrugsParamters()));
        Assert.Equal(("Captcha needed", "x1"), (withData.Message, ((JToken)withData.Model.Data)["captcha"]!.ToString()));
    }
}
