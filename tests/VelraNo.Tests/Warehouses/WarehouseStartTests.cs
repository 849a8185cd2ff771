/*
 * Starts the real application host through WebApplicationFactory, then checks in a new scope that
 * each warehouse contract resolves to the expected Infrastructure service class. The class uses
 * its own class fixture and doesn't join the Warehouses collection, so it doesn't wait on the
 * database tests.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Infrastructure.Services;

namespace VelraNo.Tests.Warehouses;

public class WarehouseStartTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public void The_start_resolves_the_warehouse_services_in_the_build_under_their_contracts()
    {
        // Services are resolved from this scope and are disposed with it at the end of the test.
        using var scope = factory.Services.CreateScope();

        Assert.IsType<MaterialGroupService>(scope.ServiceProvider.GetRequiredService<IMaterialGroupService>());
        Assert.IsType<ReagentService>(scope.ServiceProvider.GetRequiredService<IReagentService>());
        Assert.IsType<MaterialService>(scope.ServiceProvider.GetRequiredService<IMaterialService>());
        Assert.IsType<CenterServiceMaterialService>(scope.ServiceProvider.GetRequiredService<ICenterServiceMaterialService>());
        Assert.IsType<MaterialInsuranceAmountService>(scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>());
        Assert.IsType<WareHouseAccountDocumentService>(scope.ServiceProvider.GetRequiredService<IWareHouseAccountDocumentService>());
        Assert.IsType<PharmacyFactorService>(scope.ServiceProvider.GetRequiredService<IPharmacyFactorService>());
        Assert.IsType<WareHouseTransferService>(scope.ServiceProvider.GetRequiredService<IWareHouseTransferService>());
    }
}
