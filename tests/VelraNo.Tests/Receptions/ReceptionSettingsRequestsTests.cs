/*
 * Checks that each reception setting written through its request service can be created, edited
 * and then read back. Each test saves a fresh office and opens a scope from the shared
 * "Receptions" fixture with that office's id. It resolves the service from that scope, creates two
 * rows and updates the first. Because the office is new, the list the service returns holds only
 * that test's rows, so the assertions can compare whole lists.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CouponSettings;
using VelraNo.Application.DTOs.Requests.PaymentType;
using VelraNo.Application.DTOs.Requests.PosDevice;
using VelraNo.Application.DTOs.Requests.ReceptionGroup;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroup;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// The reception settings that are created and edited from a request (reception groups, reception
/// service groups, payment types, card devices and coupon settings), each in an office of its own.
/// </summary>
[Collection("Receptions")]
public class ReceptionSettingsRequestsTests(ReceptionsFixture fixture)
{
    /// <summary>
    /// Saves the office together with its city, state and organization in one call, so each test
    /// gets an office no other test has written to.
    /// </summary>
    private Task<Office> OfficeAsync() =>
        fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });

    /// <summary>
    /// GetRequiredService throws when the contract is not registered, so a missing registration
    /// fails the test here rather than as a null later.
    /// </summary>
    private T Get<T>(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<T>();

    [Fact]
    public async Task Reception_groups_are_created_and_edited_in_the_center()
    {
        var office = await OfficeAsync();
        // The second argument is the new office's id, which the created groups are expected to
        // carry, as checked on the read below.
        using var scope = fixture.Scope(1, office.Id);
        var service = Get<IReceptionGroupService>(scope);

        var vip = await service.CreateAsync(new CreateReceptionGroupDto { Name = "VIP", Color = "#fff", Icon = "star" });
        await service.CreateAsync(new CreateReceptionGroupDto { Name = "Staff", Color = "#000", Icon = "user" });
        // Updates the first group by its id; the list below must still hold two rows, which shows
        // the update replaced it rather than adding a third.
        await service.UpdateAsync(new UpdateReceptionGroupDto { Id = vip.Id, Name = "Gold", Color = "#ff0", Icon = "crown" });

        // Order() sorts the tuples by name first, so the expected list is alphabetical ("Gold"
        // before "Staff") whatever order the service returns them in.
        Assert.Equal([("Gold", "#ff0", "crown"), ("Staff", "#000", "user")], (await service.GetAsync()).Select(x => (x.Name, x.Color, x.Icon)).Order());
        var read = await service.GetByIdAsync(vip.Id);
        // The cast makes the expected tuple's second item an int?, so it compares with
        // read.OfficeId as the same tuple type.
        Assert.Equal(("Gold", (int?)office.Id), (read.Name, read.OfficeId));
    }

    [Fact]
    public async Task Reception_service_groups_are_created_and_edited_in_the_center()
    {
        var office = await OfficeAsync();
        using var scope = fixture.Scope(1, office.Id);
        var service = Get<IReceptionServiceGroupService>(scope);

        var first = await service.CreateAsync(new CreateReceptionServiceGroupDto { Name = "Labs" });
        await service.CreateAsync(new CreateReceptionServiceGroupDto { Name = "Scans" });
        await service.UpdateAsync(new UpdateReceptionServiceGroupDto { Id = first.Id, Name = "Blood tests" });

        // Sorted by name so the comparison does not depend on the service's order: "Blood tests"
        // before "Scans".
        Assert.Equal(["Blood tests", "Scans"], (await service.GetAsync(null)).Select(x => x.Name).Order());
    }

    [Fact]
    public async Task Payment_types_are_created_and_edited_in_the_center()
    {
        var office = await OfficeAsync();
        using var scope = fixture.Scope(1, office.Id);
        var service = Get<IPaymentTypeService>(scope);

        var card = await service.CreateAsync(new CreatePaymentTypeDto { Name = "Card" });
        await service.CreateAsync(new CreatePaymentTypeDto { Name = "Cash" });
        await service.UpdateAsync(new UpdatePaymentTypeDto { Id = card.Id, Name = "Cheque" });

        Assert.Equal(["Cash", "Cheque"], (await service.GetAsync()).Select(x => x.Name).Order());
    }

    [Fact]
    public async Task Card_devices_are_added_to_a_bank_and_edited()
    {
        // A bank has no office, so this test opens a scope without an office id and lists the
        // devices by bank instead.
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b" });
        using var scope = fixture.Scope();
        var service = Get<IPosDeviceService>(scope);

        var first = await service.AddAsync(new AddPosDeviceDto { BankId = bank.Id, Ip = "10.0.0.1", Port = 1024, TerminalId = "T1", DeviceType = PosDeviceType.Sep });
        await service.AddAsync(new AddPosDeviceDto { BankId = bank.Id, Ip = " 10.0.0.2 ", Port = 1025, TerminalId = "T2", DeviceType = PosDeviceType.Parsian });
        await service.UpdateAsync(new UpdatePosDeviceDto { Id = first.Id, BankId = bank.Id, Ip = "10.0.0.3", Port = 2048, TerminalId = "T3", DeviceType = PosDeviceType.BehPardakht });

        Assert.Equal([("10.0.0.2", 1025, "T2", PosDeviceType.Parsian), ("10.0.0.3", 2048, "T3", PosDeviceType.BehPardakht)],
            (await service.GetAsync(bank.Id)).Select(x => (x.Ip, x.Port, x.TerminalId, x.DeviceType)).Order());
    }

    [Fact]
    public async Task Coupon_settings_are_created_and_edited_in_the_center()
    {
        var office = await OfficeAsync();
        using var scope = fixture.Scope(1, office.Id);
        var service = Get<ICouponSettingService>(scope);

        var gold = await service.CreateAsync(new CreateCouponSettingRequest { Title = "Gold", ScoresNeeded = 100, DiscountPercent = 10 });
        await service.CreateAsync(new CreateCouponSettingRequest { Title = "Silver", ScoresNeeded = 50, DiscountPercent = 5 });
        await service.UpdateAsync(new UpdateCouponSettingRequest { Id = gold.Id, Title = "Platinum", ScoresNeeded = 200, DiscountPercent = 20 });

        var read = await service.GetByIdAsync(gold.Id);
        // ScoresNeeded and DiscountPercent are compared as decimals, hence the m suffixes.
        Assert.Equal(("Platinum", 200m, 20m), (read.Title, read.ScoresNeeded, read.DiscountPercent));
        // Page 1 with a size of 10 holds both coupon settings of this office.
        var page = await service.GetAsync(new GetCouponSettingRequest { PageNumber = 1, PageSize = 10 });
        Assert.Equal(["Platinum", "Silver"], page.List.Select(x => x.Title).Order());
    }
}
