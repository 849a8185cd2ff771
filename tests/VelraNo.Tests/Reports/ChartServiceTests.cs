/*
 * Checks the system summary chart for one clinic's reception. Each test saves its own clinic under
 * a distinct name with a single reception on 10 Mordad 1403 and opens a scope for that clinic. The
 * tests then ask for one month, where every day gets a point, or a range of months, where only
 * months with a value get one.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Charts;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;

namespace VelraNo.Tests.Reports;

[Collection("Reports")]
public class ChartServiceTests(ReportsFixture fx)
{
    /// <summary>
    /// One reception of the clinic on 10 Mordad 1403, costing 1000 with 200 of materials and an
    /// electronic prescription; returns the clinic's id.
    /// </summary>
    private async Task<int> SaveReceptionAsync(string clinicName)
    {
        // Each caller passes a different name, so every test charts a clinic of its own.
        var clinic = ReportsFixture.NewClinic(clinicName);
        var user = new User { FirstName = "Ali", LastName = "Rad", NationalCode = "0011111111", UniqueId = Guid.NewGuid() };
        // The Persian date is converted to a Gregorian date and set to 9 o'clock, so the reception
        // falls inside that day.
        await fx.SaveAsync(new Reception
        {
            Clinic = clinic, Patient = new Patient { User = user }, Creator = user,
            ReceptionDate = new JalaliCalender().PersianToGregorian(1403, 5, 10).AddHours(9),
            ServicesCost = 1000, UsedMaterialCost = 200, EprscId = "E-1"
        });
        // The id is set once the save above has run.
        return clinic.Id;
    }

    [Fact]
    public async Task One_month_gives_a_point_for_every_day_with_the_reception_on_its_day()
    {
        var clinicId = await SaveReceptionAsync("Chart Day Clinic");
        using var scope = fx.Scope(clinicId);

        var chart = await scope.ServiceProvider.GetRequiredService<IChartService>()
            .GetSystemSummaryChartAsync(new GetSystemSummaryChartRequest { Year = 1403, FromMonth = 5 });

        // Mordad has 31 days, so a one-month chart has 31 daily points, including days with no
        // receptions.
        Assert.Equal(31, chart.ReceptionsCount.Count);
        Assert.Equal(1, Assert.Single(chart.ReceptionsCount, p => p.Value > 0).Value);
        // Daily labels are the Persian date as year/month/day with zero-padded month and day.
        Assert.Equal("1403/05/10", Assert.Single(chart.DoneServicesAmount, p => p.Value > 0).Label);
        Assert.Equal(1000, chart.DoneServicesAmount.Sum(p => p.Value));
        Assert.Equal(200, chart.SalesMaterialsAmount.Sum(p => p.Value));
        Assert.Equal(1, chart.EPrescribes.Sum(p => p.Value));
    }

    [Fact]
    public async Task Several_months_give_a_point_only_for_months_with_a_value()
    {
        var clinicId = await SaveReceptionAsync("Chart Month Clinic");
        using var scope = fx.Scope(clinicId);

        var chart = await scope.ServiceProvider.GetRequiredService<IChartService>()
            .GetSystemSummaryChartAsync(new GetSystemSummaryChartRequest { Year = 1403, FromMonth = 4, ToMonth = 6 });

        // Months 4 to 6 are asked for, but only month 5 has the reception, so it is the one point.
        var point = Assert.Single(chart.ReceptionsCount);
        Assert.Equal(new JalaliCalender().GetPersianMonth(1403, 5).MonthName, point.Label);
        // These series have no value in any of the three months, so they hold no points at all
        // rather than points of zero.
        Assert.Empty(chart.DoneServicesCount);
        Assert.Empty(chart.PatientsCount);
    }
}
