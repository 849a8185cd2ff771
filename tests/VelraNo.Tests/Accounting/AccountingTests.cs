/*
 * Checks that the accounting contracts resolve from the application's startup container, which a
 * class fixture shares across the cases, and that two requests naming a row id no case stores
 * (int.MaxValue) end in a BadRequestException. The refused requests are an administrative cost
 * update and a center token. Each case opens its own scope, so scoped services are created fresh
 * for it.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AdministrativeCost;
using VelraNo.Application.Exceptions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Accounting;

public class AccountingTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// There is one case per contract type. GetRequiredService throws when a contract has no
    /// registration, so a missing registration fails the case before the NotNull check runs.
    /// </summary>
    [Theory]
    [InlineData(typeof(IAdministrativeCostService))]
    [InlineData(typeof(IAlbenorLogService))]
    [InlineData(typeof(ICenterAccountingTokenService))]
    [InlineData(typeof(IAlbenorAccountingService))]
    [InlineData(typeof(VelraNo.Application.Contracts.Factories.AccountingDetailCode.IAccountingObjectFactory))]
    public void The_service_resolves_from_the_start(Type contract)
    {
        using var scope = factory.Services.CreateScope();
        Assert.NotNull(scope.ServiceProvider.GetRequiredService(contract));
    }

    [Fact]
    public async Task Updating_an_administrative_cost_that_is_not_stored_is_refused()
    {
        using var scope = factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IAdministrativeCostService>();
        // The Id is the largest int, which no stored cost is expected to have, so the update must
        // be refused rather than silently doing nothing.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.UpdateAdministrativeCostAsync(new EditAdministrativeCostDto { Id = int.MaxValue }));
    }

    [Fact]
    public async Task A_token_for_a_center_that_is_not_stored_is_refused()
    {
        using var scope = factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ICenterAccountingTokenService>();
        // The center id is int.MaxValue and the second argument is null; the service is expected
        // to refuse it.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetTokenAsync(new BaseCenterDto(int.MaxValue, null)));
    }
}
