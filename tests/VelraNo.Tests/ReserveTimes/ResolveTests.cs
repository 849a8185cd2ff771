/*
 * Boots the application through its real host and checks that each reserve-time and shift service
 * contract listed below resolves from the container. GetRequiredService throws when a contract has
 * no registration or a dependency cannot be built, so a case fails on any broken registration.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Tests.ReserveTimes;

public class ResolveTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Theory]
    [InlineData(typeof(ICalenderEventService))]
    [InlineData(typeof(ICenterAssistantShiftService))]
    [InlineData(typeof(ICenterSecretaryShiftService))]
    [InlineData(typeof(IServiceDeviceService))]
    [InlineData(typeof(IServiceDeviceShiftService))]
    [InlineData(typeof(ITreatmentPeriodLogService))]
    [InlineData(typeof(ITreatmentPeriodTimeServicesService))]
    [InlineData(typeof(IReserveTimeNoteService))]
    [InlineData(typeof(IAssistantReserveTimeService))]
    [InlineData(typeof(ICenterServiceReserveTimeService))]
    [InlineData(typeof(IReserveTimeService))]
    [InlineData(typeof(ITreatmentPeriodService))]
    [InlineData(typeof(IOnlineReserveTimeService))]
    [InlineData(typeof(IServiceDeviceReserveTimeService))]
    public void The_service_resolves_from_the_start(Type contract)
    {
        // A fresh scope for each case lets scoped services, and services that depend on them, be
        // built outside a request.
        using var scope = factory.Services.CreateScope();
        Assert.NotNull(scope.ServiceProvider.GetRequiredService(contract));
    }
}
