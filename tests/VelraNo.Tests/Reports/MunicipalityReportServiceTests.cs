/*
 * Tests the municipality report export, which returns a stream of XML. Each test saves its own
 * clinic with a municipality report setting and one reception through SaveAsync, and opens a scope
 * for that clinic. The stream is decoded as UTF-8 and checked for single tag fragments instead of
 * being parsed. The refusal cases show that an order is required and that a report with no
 * matching data is refused.
 */
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MunicipalityReport;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

[Collection("Reports")]
public class MunicipalityReportServiceTests(ReportsFixture fx)
{
    /// <summary>
    /// A clinic with its municipality report setting and one reception of the insurer, by a doctor
    /// whose medical code starts with zeros, with one visit service (received now unless a day is given);
    /// returns the clinic and insurer ids.
    /// </summary>
    private async Task<(int clinicId, int insuranceId)> SaveAsync(string clinicName, DateTime? receptionDate = null)
    {
        var clinic = ReportsFixture.NewClinic(clinicName);
        // The insurer's id, returned by SaveAsync, is the filter each report call passes.
        var insurance = new Insurance { Name = "تامین اجتماعی", CenterCode = "I-1" };
        var user = new User { FirstName = "Reza", LastName = "Nazari", NationalCode = "0022222222", UniqueId = Guid.NewGuid() };
        // The medical code has leading zeros, which the export drops, as the <PC>123</PC> check
        // shows.
        var doctor = new Doctor { User = new User { FirstName = "Dr", LastName = "Amini", NationalCode = "0033333333", UniqueId = Guid.NewGuid() }, MedicalSystemCode = "000000123", Expertise = new Expertise { Title = "General" } };
        var service = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "ویزیت عمومی", NationalCode = "970000" } };
        // The setting and the reception share the one unsaved clinic object, so both point at the
        // same clinic once saved.
        await fx.SaveAsync(
            new MunicipalityReportSetting { Clinic = clinic, CenterCode = "C-7", CenterName = "Center Seven", SoftwareCreatorCode = "S-1" },
            new Reception
            {
                Clinic = clinic, Insurance = insurance, Doctor = doctor, Patient = new Patient { User = user }, Creator = user, ServicesCost = 5000,
                ReceptionDate = receptionDate ?? DateTime.Now,
                DoneServices = [new DoneService { CenterServiceDetail = service, Count = 1, ServiceCost = 5000, InsuranceShareAmount = 3500 }]
            });
        // The ids are read after saving, when the database has filled them in.
        return (clinic.Id, insurance.Id);
    }

    [Fact]
    public async Task The_done_service_report_writes_the_center_header_and_one_prescription_per_reception()
    {
        var (clinicId, insuranceId) = await SaveAsync("Municipality Clinic");
        using var scope = fx.Scope(clinicId);

        // OrderBy is set because a request without one is refused, as the last test shows.
        var stream = await scope.ServiceProvider.GetRequiredService<IMunicipalityReportService>()
            .GetDoneServiceReportAsync(new GetMunicipalityReportParams { InsuranceId = insuranceId, OrderBy = OrderListType.DescendingDate });

        var xml = Encoding.UTF8.GetString(stream.ToArray());
        // C-7 is the setting's CenterCode, and 3500 is the done service's InsuranceShareAmount;
        // the other tags are checked with the values the export writes.
        Assert.Contains("<DC>C-7</DC>", xml);
        Assert.Contains("<RC>1</RC>", xml);
        Assert.Contains("<SQ>1</SQ>", xml);
        Assert.Contains("<PT>103</PT>", xml);
        Assert.Contains("<PC>123</PC>", xml);
        Assert.Contains("<SG>21</SG>", xml);
        Assert.Contains("<MI>3500</MI>", xml);
    }

    [Fact]
    public async Task A_reception_registered_today_for_an_earlier_day_is_in_the_report_of_that_day()
    {
        // The reception is dated three days back while it is saved now, and From and UpTo both
        // take that day.
        var day = DateTime.Today.AddDays(-3);
        var (clinicId, insuranceId) = await SaveAsync("Municipality Dated Clinic", day);
        using var scope = fx.Scope(clinicId);

        var stream = await scope.ServiceProvider.GetRequiredService<IMunicipalityReportService>()
            .GetDoneServiceReportAsync(new GetMunicipalityReportParams { InsuranceId = insuranceId, OrderBy = OrderListType.AscendingDate, From = day, UpTo = day });

        // The reception still shows up in that day's report, even though it was saved today.
        Assert.Contains("<SQ>1</SQ>", Encoding.UTF8.GetString(stream.ToArray()));
    }

    [Fact]
    public async Task A_report_without_an_order_or_without_data_is_refused()
    {
        var (clinicId, insuranceId) = await SaveAsync("Municipality Refuse Clinic");
        using var scope = fx.Scope(clinicId);
        var service = scope.ServiceProvider.GetRequiredService<IMunicipalityReportService>();

        // A request with no OrderBy is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoneServiceReportAsync(new GetMunicipalityReportParams { InsuranceId = insuranceId }));
        // An insurer id with no receptions gives no data and is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetDoneServiceReportAsync(new GetMunicipalityReportParams { InsuranceId = insuranceId + 100, OrderBy = OrderListType.AscendingDate }));
        // The used materials report refuses a request with no OrderBy as well.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetUsedMaterialsReportAsync(new GetMunicipalityReportParams { InsuranceId = insuranceId }));
    }
}
