using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class SecretaryServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task An_existing_user_becomes_the_centers_secretary_once_with_a_wallet_and_leaves_it_on_delete()
    {
        var clinic = await fixture.ClinicAsync("secretaries");
        var user = await fixture.SaveAsync(new User { UserName = "sec", NationalCode = "7770001111", FirstName = "s" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISecretaryService>();

        var added = await service.AddAsync(new UserForCreateDto { NationalCode = user.NationalCode }, useTransaction: false);

        Assert.Equal(user.Id, added.Id);
        Assert.Equal(user.Id, (await service.GetAsync(user.Id)).Id);
        Assert.True(await scope.ServiceProvider.GetRequiredService<IWalletService>().UserHasWalletAsync(user.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new UserForCreateDto { NationalCode = user.NationalCode }, false));

        await service.DeleteAsync(user.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetAsync(user.Id));
    }
}
