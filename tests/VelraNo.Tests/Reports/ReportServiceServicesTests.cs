/*
 * Checks the done-services, used-materials, sale factor, warehouse and device usage reports of the
 * report service, along with their Excel exports. Each test saves a scenario, and some also save a
 * sale factor through SaveSaleAsync. It then opens a scope for the scenario's clinic and reads the
 * reports for today. The sale tests check how line counts, factor sums and used materials are
 * combined: counts add per line, a factor's sum is counted once, and used and sold materials are
 * merged into one list.
 */
using VelraNo.Application.DTOs.Requests.Report;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.Physiotherapy;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Reports;

/// <summary>
/// The done-services, materials, sales and device reports.
/// </summary>
[Collection("Reports")]
public class ReportServiceServicesTests(ReportsFixture fx)
{
    /// <summary>
    /// Both helpers give today's range on page 1 of 10. Done services sort newest first and used
    /// materials oldest first.
    /// </summary>
    private static GetReceptionDoneServicesReportParams DoneToday() =>
        new() { OrderBy = OrderListType.DescendingDate, From = DateTime.Today, UpTo = DateTime.Today, CurrentPage = 1, PageSize = 10 };

    private static GetReceptionUsedMaterialReportParams UsedToday() =>
        new() { OrderBy = OrderListType.AscendingDate, From = DateTime.Today, UpTo = DateTime.Today, CurrentPage = 1, PageSize = 10 };

    /// <summary>
    /// A sale factor of today for the scenario's patient: 3 of the reception's material at 400.
    /// </summary>
    private async Task<SaleFactor> SaveSaleAsync(ReportScenario s)
    {
        // The sale line points at the same material insurance amount as the reception's first used
        // material, so both kinds of report see one material.
        var material = s.Reception.UsedMaterials.First().MaterialInsuranceAmount;
        // FactorSum 1200 equals 3 × 400. The warehouse report is checked against CustomId 77.
        var factor = new SaleFactor
        {
            ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, InsuranceId = s.Insurance.Id, FactorSum = 1200, CustomId = 77,
            Warehouse = new Warehouse { Title = "Store", DepartmentId = s.Department.Id },
            SaleFactorDetails = [new SaleFactorDetail { MaterialInsuranceAmountId = material.Id, Count = 3, UnitPrice = 400, UserShareAmount = 1200 }]
        };
        await fx.SaveAsync(factor);
        return factor;
    }

    [Fact]
    public async Task The_done_services_report_pages_the_services_and_sums_them_per_reception()
    {
        var s = await ReportScenario.SaveAsync(fx, "DoneReport");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var page = await reports.GetReceptionDoneServicesReportAsync(DoneToday());
        var unpaged = await reports.GetReceptionDoneServicesReportWithoutPaginateAsync(DoneToday());
        var otherDoctor = await reports.GetReceptionDoneServicesReportWithoutPaginateAsync(new GetReceptionDoneServicesReportParams
        {
            OrderBy = OrderListType.DescendingDate, From = DateTime.Today, UpTo = DateTime.Today, DoctorIds = [s.Doctor.Id + 1000]
        });

        Assert.Equal(1, page.TotalCount);
        Assert.Equal(10000, Assert.Single(page.Items).ServiceCost);
        // The per-reception sum holds the single service's 10000 cost and 3000 patient share.
        Assert.Equal((1, 10000L, 3000L), (page.Count, page.Sum[0].ServiceCost, page.Sum[0].PatientShare));
        // The unpaged row reports a count of 2 for the one done service.
        Assert.Equal(2, Assert.Single(unpaged).Count);
        // A doctor id 1000 past the scenario doctor's matches nothing.
        Assert.Empty(otherDoctor);
        // A request left at its defaults is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.GetReceptionDoneServicesReportAsync(new GetReceptionDoneServicesReportParams()));
    }

    [Fact]
    public async Task The_done_services_group_report_and_export_name_the_service_group()
    {
        var s = await ReportScenario.SaveAsync(fx, "DoneGroup");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var groups = await reports.GetReceptionDoneServicesGroupReportAsync(DoneToday());
        var cells = ReportScenario.Cells(await reports.GetReceptionDoneServicesReportToExcelAsync(DoneToday()));

        var group = Assert.Single(groups.List);
        // One group row, named after the service's group, with the service's 10000 cost.
        Assert.Equal(("DoneGroup Group", 1, 10000L), (group.ServiceGroupName, group.Count, group.ServiceCost));
        Assert.Contains("DoneGroup Visit", cells);
    }

    [Fact]
    public async Task The_used_materials_report_lists_the_materials_and_an_empty_export_is_refused()
    {
        var s = await ReportScenario.SaveAsync(fx, "UsedReport");
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var page = await reports.GetReceptionUsedMaterialsReportAsync(UsedToday());
        var unpaged = await reports.GetReceptionUsedMaterialsReportWithoutPaginateAsync(UsedToday());
        var cells = ReportScenario.Cells(await reports.GetReceptionUsedMaterialsToExcelAsync(UsedToday()));

        Assert.Equal(1, page.TotalCount);
        Assert.Equal(("UsedReport Gauze", 200L, "Reza Nazari"), (page.Items[0].MaterialName, page.Items[0].MaterialCost, page.Items[0].PatientFullName));
        Assert.Single(unpaged);
        Assert.Contains("UsedReport Gauze", cells);
        // An export whose filter matches no material is refused with BadRequestException instead
        // of producing a workbook.
        await Assert.ThrowsAsync<BadRequestException>(() => reports.GetReceptionUsedMaterialsToExcelAsync(new GetReceptionUsedMaterialReportParams
        {
            OrderBy = OrderListType.AscendingDate, From = DateTime.Today, UpTo = DateTime.Today, PatientId = s.Reception.PatientId + 1000
        }));
    }

    [Fact]
    public async Task The_used_or_sold_materials_report_merges_the_receptions_and_the_sale_factors()
    {
        var s = await ReportScenario.SaveAsync(fx, "UsedOrSold");
        await SaveSaleAsync(s);
        using var scope = fx.Scope(s.Clinic.Id);

        var report = await ReportScenario.Reports(scope).GetUsedOrSaleMaterialsReportAsync(new GetUsedOrSaleMaterialsReportParams
        {
            From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 10
        });

        // One row comes from the reception's used material (price 200) and one from the sale line
        // (unit price 400), hence 2.
        Assert.Equal(2, report.Pagination.TotalCount);
        Assert.Equal([200L, 400L], report.List.Select(x => x.Price).Order());
    }

    [Fact]
    public async Task The_sale_factor_and_warehouse_reports_read_the_day_s_factors()
    {
        var s = await ReportScenario.SaveAsync(fx, "SaleReport");
        await SaveSaleAsync(s);
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);

        var sales = await reports.GetSaleFactorReportAsync(new GetSaleFactorReportParameters { From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 10 });
        var warehouse = await reports.GetWarehouseDrugReportAsync(new GetWareHouseMaterialParams { From = DateTime.Today, UpTo = DateTime.Today });
        var cells = ReportScenario.Cells(await reports.GetWarehouseDrugReportExportToExcelAsync(new GetWareHouseMaterialParams { From = DateTime.Today, UpTo = DateTime.Today }));

        // TotalCount sums the line counts as a decimal (3), and TotalAmount sums the factor
        // (1200).
        Assert.Equal((3m, 1200L), (sales.TotalCount, sales.TotalAmount));
        Assert.Equal("SaleReport Gauze", Assert.Single(sales.Data.List).MaterialName);
        Assert.Equal("SaleReport Gauze", Assert.Single(sales.Materials).Title);
        // The warehouse row carries the sale factor's CustomId 77.
        Assert.Equal(77, Assert.Single(warehouse.List).FactorCustomId);
        Assert.Contains("SaleReport Gauze", cells);
    }

    [Fact]
    public async Task The_device_usage_report_pages_the_uses_and_charts_them_per_device()
    {
        // The done service gets one device use of 1.5 on a device in the scenario's clinic and
        // department.
        var s = await ReportScenario.SaveAsync(fx, "DeviceReport", r => r.DoneServices[0].UsedDevices =
        [
            new DoneServiceUsedDevice { ServiceDeviceUsage = 1.5, ServiceDevice = new ServiceDevice { Name = "Laser", Clinic = r.Clinic, Department = r.Department } }
        ]);
        using var scope = fx.Scope(s.Clinic.Id);
        var reports = ReportScenario.Reports(scope);
        var request = new GetDeviceUsageReportParams { From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 10 };

        var report = await reports.GetDeviceUsageReportAsync(request);
        var cells = ReportScenario.Cells(await reports.GetDeviceUsageReportExportToExcelAsync(request));

        Assert.Equal(("Laser", 1.5), (Assert.Single(report.List).ServiceDeviceName, report.List[0].ServiceDeviceUsage));
        Assert.Contains("Laser", cells);
    }

    [Fact]
    public async Task The_sale_factor_report_adds_a_factor_s_sum_once_whatever_its_lines()
    {
        var s = await ReportScenario.SaveAsync(fx, "SaleTwoLines");
        var material = s.Reception.UsedMaterials.First().MaterialInsuranceAmount;
        // Two lines of one factor whose sum is 2000. A total built by summing over joined lines
        // would count that sum twice.
        await fx.SaveAsync(new SaleFactor
        {
            ClinicId = s.Clinic.Id, PatientId = s.Reception.PatientId, InsuranceId = s.Insurance.Id, FactorSum = 2000, CustomId = 78,
            Warehouse = new Warehouse { Title = "Store", DepartmentId = s.Department.Id },
            SaleFactorDetails =
            [
                new SaleFactorDetail { MaterialInsuranceAmountId = material.Id, Count = 3, UnitPrice = 400, UserShareAmount = 1200 },
                new SaleFactorDetail { MaterialInsuranceAmountId = material.Id, Count = 2, UnitPrice = 400, UserShareAmount = 800 }
            ]
        });
        using var scope = fx.Scope(s.Clinic.Id);

        var sales = await ReportScenario.Reports(scope).GetSaleFactorReportAsync(new GetSaleFactorReportParameters { From = DateTime.Today, UpTo = DateTime.Today, PageNumber = 1, PageSize = 10 });

        // Counts add per line (3 + 2 = 5), while the factor's 2000 is added once and not as 4000.
        Assert.Equal((5m, 2000L), (sales.TotalCount, sales.TotalAmount));
    }
}
