/*
 * Tests a center's tariff service through DI scopes from the CenterTariffs fixture. It covers an
 * office's own tariff, the default tariff, and the copy a new center receives along with its
 * default insurance contract. Helpers save a fresh office with its location graph and a user of a
 * chosen type, and Request opens a scope for them. Expected prices are the service detail's
 * TechnicalKCoefficient times the technical K price sent. They are read back through the service
 * or directly from the DbContext.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Application.DTOs.Responses.CenterTariff;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A center's tariffs: the ones it adds and edits, the default tariff and the copy of it a new center gets.
/// </summary>
[Collection("CenterTariffs")]
public class TariffCenterTests(CenterTariffsFixture fx)
{
    private Task<Office> Office() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// Saves a user of the given type, Admin by default. The national code is ten hex digits of a
    /// new Guid, so repeated calls do not clash.
    /// </summary>
    private Task<User> User(AppUserType type = AppUserType.Admin) => fx.SaveAsync(new User { FirstName = "Test", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10],
        UniqueId = Guid.NewGuid(), UserTypes = [new UserType { UserTypeId = type }] });

    /// <summary>
    /// A request of the user in the office, from this machine (the tariff logs read the caller's address).
    /// </summary>
    private IServiceScope Request(int userId, int? officeId)
    {
        var scope = fx.Scope(userId, officeId);
        // The scope must already carry an HttpContext, because its connection is written directly
        // here.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_k_tariff_an_office_adds_and_edits_is_listed_in_that_office_with_the_k_prices_it_was_given()
    {
        var office = await Office();
        // Scan has coefficient 2 and Test has 3, which the price checks below multiply by.
        var (scan, test) = (await fx.SaveAsync(new ServiceDetail { Title = "Scan", TechnicalKCoefficient = 2 }), await fx.SaveAsync(new ServiceDetail { Title = "Test", TechnicalKCoefficient = 3 }));
        using var scope = Request((await User()).Id, office.Id);
        var tariffs = scope.ServiceProvider.GetRequiredService<ICenterTariffService>();
        Task<List<CenterTariffServiceResponse>> Services(int id) => tariffs.GetCenterTariffServicesWithoutPaginationAsync(new GetCenterTariffServicesRequest { CenterTriffId = id });

        // Adding Scan at K price 400 gives price 2 × 400 = 800, and the fresh office lists only
        // this tariff.
        var tariff = await tariffs.AddTariffAsync(new AddCenterTriffDto { Title = "Own", EndDate = DateTime.Today.AddYears(1), Services = [new() { ServiceDetailId = scan.Id, TechnicalKPrice = 400 }] });
        Assert.Equal(["Own"], (await tariffs.GetCenterTariffsAsync(new BaseCenterDto(null, office.Id))).Select(x => x.Title));
        Assert.Equal([(scan.Id, 800L, 400L)], (await Services(tariff.Id)).Select(x => (x.ServiceDetailId, x.Price, x.TechnicalKPrice)));

        // The existing service row is sent with its Id, so it is updated to 500 (price 2 × 500 =
        // 1000). Test is sent without an Id and is added at 100 (price 3 × 100 = 300). Ordering by
        // ServiceDetailId keeps the comparison independent of row order.
        await tariffs.UpdateCenterTariffAsync(new UpdateCenterTraiffDto { Id = tariff.Id, Title = "Own", IsActive = true, EndDate = DateTime.Today.AddYears(1),
            Services = [new() { Id = (await Services(tariff.Id)).Single().Id, ServiceDetailId = scan.Id, TechnicalKPrice = 500 }, new() { ServiceDetailId = test.Id, TechnicalKPrice = 100 }] });
        Assert.Equal([(scan.Id, 1000L, 500L), (test.Id, 300L, 100L)], (await Services(tariff.Id)).OrderBy(x => x.ServiceDetailId).Select(x => (x.ServiceDetailId, x.Price, x.TechnicalKPrice)));
    }

    [Fact]
    public async Task The_default_tariff_is_replaced_and_read_with_its_services_and_a_new_center_gets_a_copy_of_them()
    {
        var (scan, test) = (await fx.SaveAsync(new ServiceDetail { Title = "Scan", TechnicalKCoefficient = 2 }), await fx.SaveAsync(new ServiceDetail { Title = "Test", TechnicalKCoefficient = 3 }));
        // A tariff with no office and a fixed Price of 700 for Scan is saved first. The read after
        // the super admin's update expects 800, computed from the new K price, not 700.
        await fx.SaveAsync(new CenterTariff { Title = "Base", EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = scan.Id, Price = 700 }] });
        var admin = await User(AppUserType.SuperAdmin);
        using (var scope = Request(admin.Id, null))
            await scope.ServiceProvider.GetRequiredService<ICenterTariffService>().UpdateDefaultTariffAsync(new AddDefaultTariffDto { EndDate = DateTime.Today.AddYears(1), IsActive = true,
                Services = [new() { ServiceDetailId = scan.Id, TechnicalKPrice = 400 }, new() { ServiceDetailId = test.Id, TechnicalKPrice = 100 }] });

        using (var scope = Request(admin.Id, null))
            Assert.Equal([(scan.Id, 800L, 400L), (test.Id, 300L, 100L)], (await scope.ServiceProvider.GetRequiredService<ICenterTariffService>().GetDefaultTariffAsync()).Services.Select(x => (x.ServiceDetailId, x.Price, x.TechnicalKPrice)));

        var office = await Office();
        // The fund saved here is the one the new center's default contract must point at.
        var fund = await fx.SaveAsync(new InsuranceFunds { Name = "Main", Insurance = new Insurance { Id = 1, Name = "Salamat", CenterCode = "1" } });
        using (var scope = Request(admin.Id, office.Id))
        {
            await scope.ServiceProvider.GetRequiredService<IInsuranceContractService>().CreateDefaultContractForCenterAsync(new BaseCenterDto(null, office.Id));
            // SingleAsync requires exactly one tariff for the new office. It must keep the default
            // prices 800 and 300. The contract must reference that copy and the fund, and it must
            // cost each service at the same price.
            var copy = await fx.Context(scope).CenterTariffs.AsNoTracking().Include(x => x.Services).SingleAsync(x => x.OfficeId == office.Id);
            Assert.Equal([(scan.Id, 800L), (test.Id, 300L)], copy.Services.OrderBy(x => x.ServiceDetailId).Select(x => (x.ServiceDetailId, x.Price)));
            var contract = await fx.Context(scope).InsuranceContracts.AsNoTracking().Include(x => x.Services).SingleAsync(x => x.OfficeId == office.Id);
            Assert.Equal((copy.Id, fund.Id), (contract.MainCenterTariffId, contract.InsuranceFundId));
            Assert.Equal([(scan.Id, 800L), (test.Id, 300L)], contract.Services.OrderBy(x => x.ServiceDetailId).Select(x => (x.ServiceDetailId, x.ServiceCost)));
        }
    }
}
