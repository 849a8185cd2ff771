/*
 * Exercises the center tariff service end to end. Each test saves service details or tariffs
 * directly, opens a request scope for a user (and an office where given), resolves
 * ICenterTariffService from it, then checks both what the service returns and the rows left in the
 * database. K-priced entries get their price from each coefficient times the matching k price in
 * the request, while non-k entries keep the price they are given. Tariff services held by an
 * insurance contract block their own deletion and the tariff's. The default tariff, with no clinic
 * and no office, is read only by a super admin and replaced only while one is active.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterTariff;
using VelraNo.Application.DTOs.Responses.InsuranceContract;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// Center tariffs: the k-coefficient pricing, their services and the default tariff.
/// </summary>
[Collection("Clinics")]
public class TariffTests(ClinicsFixture fx)
{
    /// <summary>
    /// Each call saves a new detail whose title is made unique by a Guid, so title filters don't
    /// match rows from other tests on the shared collection database; coefficients 2 and 3 drive
    /// every k price checked below.
    /// </summary>
    private Task<ServiceDetail> KService() => fx.SaveAsync(new ServiceDetail { Title = "Sono " + Guid.NewGuid(), TechnicalKCoefficient = 2, ProfessionalKCoefficient = 3 });

    [Fact]
    public async Task A_k_tariff_prices_its_services_from_the_coefficients_and_a_non_k_one_takes_the_given_price()
    {
        var k = await KService();
        var bare = await fx.SaveAsync(new ServiceDetail { Title = "Bare" });
        using var scope = fx.Request(null, (await fx.User()).Id);
        var service = scope.Get<ICenterTariffService>();
        // The Price of 9 is ignored for k services: the asserted prices come from the k prices
        // alone.
        InsuranceContractServiceResponse Item(int id) => new() { ServiceDetailId = id, TechnicalKPrice = 1000, ProfessionalKPrice = 500, Price = 9 };
        AddCenterTriffDto Add(params InsuranceContractServiceResponse[] items) => new() { Title = "T", EndDate = DateTime.Today.AddDays(1), Services = items };

        // A request whose end date is yesterday, with no title and no services, is rejected as a
        // bad request.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddTariffAsync(new AddCenterTriffDto { EndDate = DateTime.Today.AddDays(-1), Services = [] }));
        // The same service twice in one tariff fails; Assert.ThrowsAsync matches the exact type,
        // so a plain Exception is expected here, not a BadRequestException.
        await Assert.ThrowsAsync<Exception>(() => service.AddTariffAsync(Add(Item(k.Id), Item(k.Id))));
        // A service with no k coefficients can't be priced in a k tariff and is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddTariffAsync(Add(Item(bare.Id))));
        var tariff = await service.AddTariffAsync(Add(Item(k.Id)));
        // Worked: technical 2 × 1000 = 2000, professional 3 × 500 = 1500, price 2000 + 1500 =
        // 3500.
        Assert.Equal((3500L, 2000L, 1500L), (tariff.Services.Single().Price, tariff.Services.Single().TechnicalKCost, tariff.Services.Single().ProfessionalKCost));
        Assert.Equal(tariff.Title, (await service.GetCenterTariffByIdAsync(tariff.Id)).Title);
        // An id that can't exist gives a bad request rather than a null result.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetCenterTariffByIdAsync(int.MaxValue));

        // Price calculation needs no saved tariff: the k item is priced as above, while the bare
        // one, flagged NonKService, keeps its Price of 7.
        var prices = (await service.CalculateServicePriceAsync(new CalculateCenterServicePriceRequestDto { Items = [
            new() { ServiceDetailId = k.Id, TechnicalKPrice = 1000, ProfessionalKPrice = 500 }, new() { ServiceDetailId = bare.Id, NonKService = true, Price = 7 }] })).ToList();
        Assert.Equal([3500L, 7L], prices.Select(x => x.Price));

        // The saved row's id lets the update name the existing entry, so that entry is kept rather
        // than a second one added.
        var entry = Assert.Single(await fx.Context(scope).CenterTariffServices.AsNoTracking().Where(x => x.CenterTariffId == tariff.Id).ToListAsync());
        // Switches the tariff to NonK: the entry with an Id is updated in place and the one
        // without is added, both at their given prices.
        await service.UpdateCenterTariffAsync(new UpdateCenterTraiffDto { Id = tariff.Id, Title = "T2", CenterTariffType = CenterTariffType.NonK, IsActive = false,
            EndDate = DateTime.Today.AddDays(1), Services = [new() { Id = entry.Id, ServiceDetailId = k.Id, Price = 900 }, new() { ServiceDetailId = bare.Id, Price = 40 }] });
        // Ordered by id, the kept entry comes before the added one; its technical k cost is reset
        // to 0 once the tariff is non-k.
        Assert.Equal([(k.Id, 900L, 0L), (bare.Id, 40L, 0L)], (await fx.Context(scope).CenterTariffServices.AsNoTracking().Where(x => x.CenterTariffId == tariff.Id)
            .OrderBy(x => x.Id).ToListAsync()).Select(x => (x.ServiceDetailId, x.Price, x.TechnicalKCost)));
        // The update also set IsActive to false, so the tariff drops out of the active list and
        // shows, renamed, in the inactive one.
        Assert.DoesNotContain(await service.GetCenterTariffsAsync(new BaseCenterDto { IsActive = true }), x => x.Id == tariff.Id);
        Assert.Contains(await service.GetCenterTariffsAsync(new BaseCenterDto { IsActive = false }), x => x.Id == tariff.Id && x.Title == "T2");
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateCenterTariffAsync(new UpdateCenterTraiffDto { Id = int.MaxValue, Services = [] }));

        // Deleting removes the tariff row itself, checked straight on the context.
        await service.DeleteCenterTariffAsync(tariff.Id);
        Assert.False(await fx.Context(scope).CenterTariffs.AnyAsync(x => x.Id == tariff.Id));
    }

    [Fact]
    public async Task A_dental_k_price_is_multiplied_by_the_whole_coefficient_before_rounding()
    {
        // A fractional coefficient of 1.4, so any rounding of the coefficient itself would change
        // the result.
        var dental = await fx.SaveAsync(new ServiceDetail { Title = "Filling " + Guid.NewGuid(), DentalKCoefficient = 1.4 });
        using var scope = fx.Request(null, (await fx.User()).Id);
        var service = scope.Get<ICenterTariffService>();

        var tariff = await service.AddTariffAsync(new AddCenterTriffDto { Title = "T", EndDate = DateTime.Today.AddDays(1), Services = [new() { ServiceDetailId = dental.Id, DentalKPrice = 1000 }] });
        // 1000 × 1.4 = 1400 for both the price and the dental cost; rounding the coefficient to 1
        // first would have given 1000.
        Assert.Equal((1400L, 1400L), (tariff.Services.Single().Price, tariff.Services.Single().DentalKCost));
        // The calculation path must agree with the add path for the same input.
        var price = Assert.Single(await service.CalculateServicePriceAsync(new CalculateCenterServicePriceRequestDto { Items = [new() { ServiceDetailId = dental.Id, DentalKPrice = 1000 }] }));
        Assert.Equal((1400L, 1400L), (price.Price, price.DentalKCost));
    }

    [Fact]
    public async Task A_tariff_service_used_by_a_contract_stays_and_the_others_are_listed_exported_and_deleted()
    {
        var office = await fx.Office();
        var used = await KService();
        var free = await KService();
        var third = await KService();
        // The tariff belongs to the office and holds three services; only the first is also on the
        // contract below.
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Office", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [
            new() { ServiceDetailId = used.Id, Price = 10 }, new() { ServiceDetailId = free.Id, Price = 20 }, new() { ServiceDetailId = third.Id, Price = 30 }] });
        // The contract names this tariff as its main one and carries a service of the same detail
        // as the tariff's first entry.
        await fx.SaveAsync(new InsuranceContract { Title = "Uses it", OfficeId = office.Id, MainCenterTariffId = tariff.Id, IsActive = true, EndDate = DateTime.Today.AddYears(1),
            Services = [new() { ServiceDetailId = used.Id, OfficeId = office.Id }] });
        // The request is made at the office that owns the tariff.
        using var scope = fx.Request(office.Id, (await fx.User()).Id);
        var service = scope.Get<ICenterTariffService>();
        // Maps each service detail to the tariff-service row id the save gave, since the delete
        // calls take row ids, not detail ids.
        var ids = tariff.Services.ToDictionary(x => x.ServiceDetailId, x => x.Id);

        // Page 1 of size 2 over three entries: the total counts all 3 while the list holds 2.
        var page = await service.GetCenterTariffServicesAsync(new GetCenterTariffServicesRequest { CenterTriffId = tariff.Id, PageNumber = 1, PageSize = 2 });
        Assert.Equal((3, 2), (page.Pagination.TotalCount, page.List.Count));
        // The title filter matches only the free service, whose title is unique.
        Assert.Equal([free.Id], (await service.GetCenterTariffServicesWithoutPaginationAsync(new GetCenterTariffServicesRequest { CenterTriffId = tariff.Id, ServiceTitle = free.Title })).Select(x => x.ServiceDetailId));
        // The export is read back as cells and must name the contracted service.
        Assert.Contains(used.Title, Seed.Cells(await service.GetCenterTariffByIdExportToExcelAsync(tariff.Id)));
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetCenterTariffByIdExportToExcelAsync(int.MaxValue));

        // Neither the contracted entry nor the tariff holding it can be deleted while the contract
        // uses them.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteCenterTariffServiceAsync(tariff.Id, ids[used.Id]));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteCenterTariffAsync(tariff.Id));
        // Free entries go singly or in a batch; afterwards only the contracted service's entry is
        // left.
        await service.DeleteCenterTariffServiceAsync(tariff.Id, ids[free.Id]);
        await service.DeleteMultipleCenterTariffServicesAsync(new CenterTarifMultipleServiceDto { CenterTarifId = tariff.Id, ServiceIds = [ids[third.Id]] });
        Assert.Equal([used.Id], await fx.Context(scope).CenterTariffServices.Where(x => x.CenterTariffId == tariff.Id).Select(x => x.ServiceDetailId).ToListAsync());
    }

    [Fact]
    public async Task The_default_tariff_is_read_by_a_super_admin_only_and_replaced_while_it_is_active()
    {
        var k = await KService();
        // A default tariff has no clinic and no office; this ensures at least one exists to be
        // toggled.
        await fx.SaveAsync(new CenterTariff { Title = "Base", EndDate = DateTime.Today.AddYears(1), IsActive = true });
        var superAdmin = await fx.User(AppUserType.SuperAdmin);
        using var scope = fx.Request(null, superAdmin.Id);
        var service = scope.Get<ICenterTariffService>();
        var request = new AddDefaultTariffDto { EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = k.Id, TechnicalKPrice = 10 }] };
        // Sets IsActive on every default tariff at once, straight on the database and past the
        // service.
        Task Defaults(bool active) => fx.Context(scope).CenterTariffs.Where(x => x.ClinicId == null && x.OfficeId == null).ExecuteUpdateAsync(x => x.SetProperty(t => t.IsActive, active));

        await Defaults(false);
        // With no active default there is nothing to replace, and the update returns null instead
        // of throwing.
        using (var inactive = fx.Request(null, superAdmin.Id))
            Assert.Null(await inactive.Get<ICenterTariffService>().UpdateDefaultTariffAsync(request));
        await Defaults(true);
        // Worked: technical 10 × coefficient 2 = 20; the professional k price is unset, and the
        // asserted price holds no professional part.
        var made = await service.UpdateDefaultTariffAsync(request);
        Assert.Equal(20, made.Services.Single().Price);
        // The default as read back carries Id 0 rather than the saved row's id.
        Assert.Equal(0, (await service.GetDefaultTariffAsync()).Id);

        // While a contract holds the default, its replacement fails whole: the default keeps its services. Freed, it is replaced again.
        await fx.Context(scope).CenterTariffs.Where(x => x.ClinicId == null && x.OfficeId == null && x.Id != made.Id).ExecuteDeleteAsync();
        // With the other defaults deleted, this contract points at the new default as its
        // without-insurance tariff; its main tariff is a separate office tariff, so it isn't a
        // default.
        var contract = await fx.SaveAsync(new InsuranceContract { Title = "Holds it", MainCenterTariff = new CenterTariff { Title = "Main", OfficeId = (await fx.Office()).Id },
            WithoutInsuranceCenterTariffId = made.Id, EndDate = DateTime.Today.AddYears(1) });
        // Replacing a default that a contract still references fails in the database;
        // ThrowsAnyAsync accepts any DbException subtype. The scope of its own keeps the failed
        // save's tracked changes out of the context used afterwards.
        using (var failed = fx.Request(null, superAdmin.Id))
            await Assert.ThrowsAnyAsync<System.Data.Common.DbException>(() => failed.Get<ICenterTariffService>().UpdateDefaultTariffAsync(request));
        // The failure is whole: the default still has its single service at price 20.
        Assert.Equal(20, Assert.Single((await service.GetDefaultTariffAsync()).Services).Price);
        await fx.Context(scope).InsuranceContracts.Where(x => x.Id == contract.Id).ExecuteDeleteAsync();
        // With the contract gone the same request succeeds; 30 × 2 = 60 shows the new services
        // replaced the old.
        request.Services.Single().TechnicalKPrice = 30;
        using (var again = fx.Request(null, superAdmin.Id))
            await again.Get<ICenterTariffService>().UpdateDefaultTariffAsync(request);
        Assert.Equal(60, Assert.Single((await service.GetDefaultTariffAsync()).Services).Price);

        // A user who isn't a super admin is refused the default.
        using var other = fx.Request(null, (await fx.User()).Id);
        await Assert.ThrowsAsync<BadRequestException>(() => other.Get<ICenterTariffService>().GetDefaultTariffAsync());
    }
}
