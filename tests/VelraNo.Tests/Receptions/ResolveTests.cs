/*
 * Checks that the start's container can build each listed reception, payment and wallet service.
 * Each case opens a fresh scope so scoped services can be built, and asks for the type with
 * GetRequiredService. That call throws for an unregistered type. The last case is a concrete class
 * and is resolved by its own type rather than by an interface.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;

namespace VelraNo.Tests.Receptions;

/// <summary>Every reception, payment and wallet service in the build resolves from the start's container under its contract.</summary>
[Collection("Receptions")]
public class ResolveTests(ReceptionsFixture fixture)
{
    [Theory]
    [InlineData(typeof(IBankTransactionService))]
    [InlineData(typeof(ICouponSettingService))]
    [InlineData(typeof(IDoneServiceStatusService))]
    [InlineData(typeof(IPatientRentalDeviceService))]
    [InlineData(typeof(IPaymentTypeService))]
    [InlineData(typeof(IPosDeviceService))]
    [InlineData(typeof(IReceptionBankService))]
    [InlineData(typeof(IReceptionFinancialConfirmationService))]
    [InlineData(typeof(IReceptionGroupService))]
    [InlineData(typeof(IReceptionResultApproverService))]
    [InlineData(typeof(IReceptionResultService))]
    [InlineData(typeof(IReceptionServiceGroupService))]
    [InlineData(typeof(IWaitingVisitService))]
    [InlineData(typeof(IWalletService))]
    [InlineData(typeof(ICouponService))]
    [InlineData(typeof(IReceptionServiceGroupServiceService))]
    [InlineData(typeof(IReceptionAccountDocumentService))]
    [InlineData(typeof(IReceptionService))]
    [InlineData(typeof(VelraNo.Infrastructure.Services.InstallmentService))]
    public void The_service_resolves_from_the_start_container(Type contract)
    {
        // A scope per case, so each resolution starts with no services already built.
        using var scope = fixture.Factory.Services.CreateScope();

        Assert.NotNull(scope.ServiceProvider.GetRequiredService(contract));
    }
}
