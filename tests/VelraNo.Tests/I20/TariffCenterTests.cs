using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I20;

/// <summary>
/// A center's tariffs: the ones it adds and the copy of the default tariff it gets when it is new.
/// </summary>
[Collection("I20")]
public class TariffCenterTests(I20Fixture fx)
{
    private Task<Office> Office() => fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
        City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });

    private Task<User> User() => fx.SaveAsync(new User { FirstName = "Test", LastName = "User", NationalCode = Guid.NewGuid().ToString("N")[..10],
        UniqueId = Guid.NewGuid(), UserTypes = [new UserType { UserTypeId = AppUserType.Admin }] });

    [Fact]
    public async Task A_tariff_an_office_adds_is_listed_with_its_services_in_that_office()
    {
        var office = await Office();
        var (scan, test) = (await fx.SaveAsync(new ServiceDetail { Title = "Scan" }), await fx.SaveAsync(new ServiceDetail { Title = "Test" }));
        using var scope = fx.Scope((await User()).Id, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;
        var tariffs = scope.ServiceProvider.GetRequiredService<ICenterTariffService>();

        var tariff = await tariffs.AddTariffAsync(new AddCenterTriffDto { Title = "Own", CenterTariffType = CenterTariffType.NonK, EndDate = DateTime.Today.AddYears(1),
            Services = [new() { ServiceDetailId = scan.Id, Price = 700 }, new() { ServiceDetailId = test.Id, Price = 300 }] });

        Assert.Equal(["Own"], (await tariffs.GetCenterTariffsAsync(new BaseCenterDto(null, office.Id))).Select(x => x.Title));
        Assert.Equal([(scan.Id, 700L), (test.Id, 300L)], (await tariffs.GetCenterTariffServicesWithoutPaginationAsync(new GetCenterTariffServicesRequest { CenterTriffId = tariff.Id }))
            .OrderBy(x => x.ServiceDetailId).Select(x => (x.ServiceDetailId, x.Price)));
    }

    [Fact]
    public async Task A_new_center_gets_a_copy_of_the_default_tariff_with_its_services()
    {
        var office = await Office();
        var (scan, test) = (await fx.SaveAsync(new ServiceDetail { Title = "Scan" }), await fx.SaveAsync(new ServiceDetail { Title = "Test" }));
        await fx.SaveAsync(new CenterTariff { Title = "Base", EndDate = DateTime.Today.AddYears(1), IsActive = true,
            Services = [new() { ServiceDetailId = scan.Id, Price = 700 }, new() { ServiceDetailId = test.Id, Price = 300 }] });
        using var scope = fx.Scope((await User()).Id, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Connection.RemoteIpAddress = IPAddress.Loopback;

        await scope.ServiceProvider.GetRequiredService<IInsuranceContractService>().CreateDefaultContractForCenterAsync(new BaseCenterDto(null, office.Id));

        var copy = await fx.Context(scope).CenterTariffs.AsNoTracking().Include(x => x.Services).SingleAsync(x => x.OfficeId == office.Id);
        Assert.Equal([(scan.Id, 700L), (test.Id, 300L)], copy.Services.OrderBy(x => x.ServiceDetailId).Select(x => (x.ServiceDetailId, x.Price)));
    }
}
