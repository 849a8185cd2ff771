using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.I5;

/// <summary>The reception's bank accounts, through the start's container on I5's own database.</summary>
[Collection("I5")]
public class ReceptionBankServiceTests(I5Fixture fixture)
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
        await service.ToggleAsync(bank.Id, new BaseCenterDto(null, null));
        Assert.True((await context.Banks.AsNoTracking().SingleAsync(x => x.Id == bank.Id)).ShowInReception);

        await Assert.ThrowsAsync<BadRequestException>(() => service.ToggleAsync(bank.Id, new BaseCenterDto(7002, null)));
    }
}
