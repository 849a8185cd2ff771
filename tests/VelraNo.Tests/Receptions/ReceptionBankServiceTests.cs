/*
 * Checks IReceptionBankService from the test host's container on the reception tests' database.
 * One test toggles a bank's ShowInReception and expects the same bank to be refused when a center
 * value is given. The other seeds three banks of one office and expects only the bank that is
 * shown in reception and has no assistant to be offered, together with its card device.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Receptions;

/// <summary>The reception's bank accounts, through the start's container on the reception tests' own database.</summary>
[Collection("Receptions")]
public class ReceptionBankServiceTests(ReceptionsFixture fixture)
{
    [Fact]
    public async Task A_bank_is_toggled_for_reception_and_a_missing_bank_is_refused()
    {
        using var scope = fixture.Factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var bank = new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b" };
        context.Banks.Add(bank);
        await context.SaveChangesAsync();

        var service = scope.ServiceProvider.GetRequiredService<IReceptionBankService>();
        // The bank was saved without setting ShowInReception. One toggle with no center values
        // leaves it true.
        await service.ToggleAsync(bank.Id, new BaseCenterDto(null, null));
        Assert.True((await context.Banks.AsNoTracking().SingleAsync(x => x.Id == bank.Id)).ShowInReception);

        // With 7002 as the first value, the same bank is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.ToggleAsync(bank.Id, new BaseCenterDto(7002, null)));
    }

    [Fact]
    public async Task Only_the_centers_own_banks_shown_in_reception_are_offered_with_their_devices()
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        var user = await fixture.SaveAsync(new User { FirstName = "Ali", LastName = "Nouri", UniqueId = Guid.NewGuid() });
        // Every bank belongs to the office. Only the shown flag and the assistant differ.
        Bank Bank(string name, bool shown, int? assistantId = null) => new() { Name = name, AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id, ShowInReception = shown, AssistantId = assistantId };
        var shown = Bank("Shown", true);
        shown.PosDevices = [new PosDevice { Ip = "10.0.0.1", Port = 1024, TerminalId = "T1", DeviceType = Shared.AppEnums.PosDeviceType.Sep }];
        await fixture.SaveAsync(shown);
        await fixture.SaveAsync(Bank("Hidden", false));
        await fixture.SaveAsync(Bank("Assistant's", true, user.Id));
        // The scope is for user 1 in this office.
        using var scope = fixture.Scope(1, office.Id);

        var banks = await scope.ServiceProvider.GetRequiredService<IReceptionBankService>().GetReceptionBankAsync(new BaseCenterDto());

        // Hidden is not shown in reception, and the assistant's bank has an AssistantId, so only
        // the Shown bank remains.
        var bank = Assert.Single(banks);
        // Its one device, T1, is returned with it.
        Assert.Equal(("Shown", "T1"), (bank.Name, Assert.Single(bank.PosDevices).TerminalId));
    }
}
