/*
 * Checks, for three report types in turn, how a layout child column is titled when the chosen
 * setting has no child with that id. Each type gets its own layout, a Title head with children 1
 * and 2, where 2 is of type Discount. It also gets a setting whose head holds only child 1. The
 * three reports are then built for one clinic and their second child titles compared.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.DynamicReport;
using VelraNo.Domain.Entities.DynamicReport;
using VelraNo.Shared.AppEnums;
using VelraNo.Shared.Common;
using VelraNo.Tests.Reports;

namespace VelraNo.Tests.DynamicReports;

/// <summary>
/// DynamicReportService.SecondServiceSendToQuadruple, .DoctorSalaryReport and .DynamicSalary: a layout child column that the chosen setting has no
/// column for is titled by its own type.
/// </summary>
public class DynamicReportUnsetColumnTests(DynamicReportUnsetColumnTests.Fixture fx) : IClassFixture<DynamicReportUnsetColumnTests.Fixture>
{
    /// <summary>
    /// A database of its own, as each report type's layout is read once per database.
    /// </summary>
    public sealed class Fixture() : GroupFixture("velrano_dynamic_report_columns")
    {
        /// <summary>
        /// Sets a request user carrying the clinic claim on the scope's HttpContext accessor, then
        /// resolves the service from that same scope. The "Bearer" authentication type makes the
        /// identity authenticated. The caller disposes the scope.
        /// </summary>
        public IDynamicReportService Reports(int clinicId, out IServiceScope scope)
        {
            scope = Factory.Services.CreateScope();
            scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
            {
                User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinicId.ToString())], "Bearer"))
            };
            return scope.ServiceProvider.GetRequiredService<IDynamicReportService>();
        }
    }

    [Fact]
    public async Task A_layout_child_column_the_setting_lacks_is_titled_by_its_own_type()
    {
        var clinic = ReportsFixture.NewClinic("unset");
        // The layouts and settings refer to the clinic by ClinicId rather than by navigation, so
        // the clinic is saved first to get its Id.
        await fx.SaveAsync(clinic);
        DynamicReportType[] types = [DynamicReportType.SecondServiceSendToQuadruple, DynamicReportType.CalculateDoctorSalaryV2, DynamicReportType.DynamicSalary];
        var settings = new Dictionary<DynamicReportType, int>();
        foreach (var type in types)
        {
            await fx.SaveAsync(new DynamicReport
            {
                ClinicId = clinic.Id, Title = "layout", ReportType = type,
                Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Title, Text = "Pay",
                    Children = [new() { Id = 1 }, new() { Id = 2, ColumnType = DynamicReportChildColumnType.Discount }] }]
            });
            // Each type's setting id is kept, because each report call below needs the setting of
            // its own type.
            settings[type] = (await fx.SaveAsync(new DynamicReportSetting
            {
                ClinicId = clinic.Id, Title = "s", ReportType = type, DoctorIds = [],
                Columns = [new() { Id = 1, ColumnType = DynamicReportHeadColumnType.Title,
                    Children = [new() { Id = 1, ColumnType = DynamicReportChildColumnType.Custom, Text = "Visits", CalculationType = CalculationType.Services }] }]
            })).Id;
        }

        var reports = fx.Reports(clinic.Id, out var scope);
        using (scope)
        {
            DynamicReportResponse[] made =
            [
                await reports.SecondServiceSendToQuadruple(settings[types[0]], 1403, 3),
                await reports.DoctorSalaryReportAsync(1403, settings[types[1]]),
                await reports.GetDynamicSalaryReportAsync((byte)settings[types[2]], 1403)
            ];

            // Child 2 exists only in the layout, so its title is the one the Discount type gives,
            // and it is the same in all three reports.
            Assert.All(made, report => Assert.Equal("تخفیف", report.Headers.Single().Children[1].Title));
        }
    }
}
