/*
 * Follows one para-clinic report from the waiting list, through its SMS, to its printed page. The
 * test saves an office with SMS credentials, a para-clinic reception with one answered done
 * service, and a report on that service. It then builds a request scope from a factory whose SMS
 * base address points at a loopback server. The waiting list, SMS sending and download are all
 * called through IParaClinicReportService in that scope, and the SMS count is checked directly in
 * the database.
 */
using System.Net;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ParaClinicReport;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A para-clinic report: the patients waiting for one, its SMS (a loopback server stands in for the SMS
/// server) and its printed page.
/// </summary>
[Collection("Clinics")]
public class ParaClinicReportTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_reported_service_leaves_the_waiting_list_its_sms_is_counted_and_its_page_is_printed()
    {
        await using var api = new Loopback();
        await api.StartAsync();
        // Setting:BaseSmsApiUrl is replaced with the loopback server's address, so SMS calls are
        // recorded by that server.
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:BaseSmsApiUrl", api.Url));
        var office = await fx.SaveAsync(new Office { Title = "Imaging " + Guid.NewGuid(), SmsApiUsername = "u", SmsApiPassword = "p",
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        var user = Seed.NewUser(AppUserType.Patient);
        user.FirstName = "Sara";
        // The reception sits in a ParaClinic department, its single done service has an answer
        // date, and the patient has an SMS phone number.
        var reception = await fx.SaveAsync(new Reception { OfficeId = office.Id, UniqueId = Guid.NewGuid().ToString("N"), Creator = user, ReceptionDate = DateTime.Now,
            Department = new Department { Title = "Sono", Type = DepartmentType.ParaClinic, OfficeId = office.Id }, Patient = new Patient { User = user, SmsPhone = "09120000000" },
            DoneServices = [new DoneService { Count = 1, AnswerDate = DateTime.Now, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Sono" }, OfficeId = office.Id } }] });
        var report = await fx.SaveAsync(new ParaClinicReport { OfficeId = office.Id, DoneServiceId = reception.DoneServices.Single().Id, Text = "<p>Normal liver</p>", CreatorId = user.Id,
            ParaClinicReportType = new ParaClinicReportType { Name = "Sonography", OfficeId = office.Id } });
        using var scope = factory.Services.CreateScope();
        // The scope comes from the modified factory rather than fx.Request, so its HttpContext is
        // set by hand. It gets a bearer identity carrying the user id and office id as claims, a
        // loopback remote address and an Authorization header.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()), new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())], "Bearer")),
            Connection = { RemoteIpAddress = IPAddress.Loopback },
            Request = { Headers = { Authorization = "Bearer caller" } }
        };
        var service = scope.Get<IParaClinicReportService>();
        // Waiting builds a first page of ten with every filter list empty; the saved reception is
        // still found, so empty lists do not filter.
        GetPatientsWaitingForReportParams Waiting() => new() { PageNumber = 1, PageSize = 10, CreatorIds = [], InsuranceIds = [], SupplementInsuranceIds = [], DepartmentIds = [] };

        var waiting = Assert.Single((await service.GetPatientsWaitingForReportAsync(Waiting())).List);
        Assert.Equal((reception.Id, reception.Patient.Id, "Sara " + user.LastName, "Sono", report.Id), (waiting.ReceptionId, waiting.PatientId, waiting.PatientFullName, waiting.ServiceTitle, waiting.ParaClinicReportId.Value));
        // The report id is given twice; the call still succeeds and the reception leaves the
        // waiting list.
        await service.RemoveFromWaitingReportAsync(new RemoveFromWaitingFoReportDto { ReportIds = [report.Id, report.Id] });
        Assert.Empty((await service.GetPatientsWaitingForReportAsync(Waiting())).List);
        // An empty id list and an unknown id are both refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveFromWaitingReportAsync(new RemoveFromWaitingFoReportDto { ReportIds = [] }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.RemoveFromWaitingReportAsync(new RemoveFromWaitingFoReportDto { ReportIds = [int.MaxValue] }));

        // The login path gets a fixed reply carrying token t1, and other calls get a body with
        // status code 200.
        api.Fixed["/api/Auth/Login"] = (200, """{"data":{"token":"t1"}}""");
        api.Answer(200, """{"statusCode":200}""");
        Assert.True(await service.SendParaClinicReportSmsAsync(report.Id));
        // The count is read with AsNoTracking, so it reflects what SendParaClinicReportSmsAsync
        // saved rather than an entity tracked by this scope.
        Assert.Equal(1, (await fx.Context(scope).ParaClinicReports.AsNoTracking().SingleAsync(x => x.Id == report.Id)).NumberOfSendSms);
        Assert.Contains(api.Calls, x => x.Path == "/api/sms/SendWithPattern" && x.Body.Contains(reception.UniqueId));
        await Assert.ThrowsAsync<BadRequestException>(() => service.SendParaClinicReportSmsAsync(int.MaxValue));

        // The downloaded bytes decode as UTF-8 text that holds the report's text and the patient's
        // first name.
        var page = Encoding.UTF8.GetString(await service.DownloadReportAsync(report.Id, false, null, null));
        Assert.Contains("Normal liver", page);
        Assert.Contains("Sara", page);
        await Assert.ThrowsAsync<BadRequestException>(() => service.DownloadReportAsync(report.Id, false, 1, 1));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DownloadReportAsync(int.MaxValue, false, null, null));
    }
}
