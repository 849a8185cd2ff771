using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterSetting;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.I9;

[Collection("I9")]
public class TaxServiceTests(I9Fixture fx, OutsideApis outside) : IClassFixture<OutsideApis>
{
    [Fact]
    public async Task Invoices_go_to_the_accounting_tax_api_only_once_the_center_has_an_economy_code()
    {
        await using var factory = I9Fixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", I9Fixture.Database);
            b.UseSetting("Setting:AccountingBaseUrl", fx.Api.Url);
        });
        using var scope = factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
        var settings = scope.ServiceProvider.GetRequiredService<ICenterSettingService>();
        var tax = scope.ServiceProvider.GetRequiredService<ITaxService>();
        var setting = await settings.GetCenterSettingAsync();
        setting.Accounting ??= new AccountingSettingDto();
        setting.Accounting.EconomyCode = " ";
        await settings.UpdateCenterSettingAsync(setting);
        fx.Api.Answer(200, """{"data":[]}""");

        await Assert.ThrowsAsync<BadRequestException>(() => tax.SendReceptionInvoicesAsync([1]));
        Assert.Empty(fx.Api.Calls);

        setting = await settings.GetCenterSettingAsync();
        setting.Accounting.EconomyCode = "411111111111";
        await settings.UpdateCenterSettingAsync(setting);
        await tax.SendSaleFactorInvoicesAsync([int.MaxValue]);
        Assert.Equal(("POST", "/api/tax"), (fx.Api.Calls[0].Method, fx.Api.Calls[0].Path));

        var patient = await SaveAsync(scope, new Patient { User = new User { UniqueId = Guid.NewGuid() } });
        var receptions = new[] { await SaveAsync(scope, new Reception { PatientId = patient.Id, CreatorId = patient.UserId }), await SaveAsync(scope, new Reception { PatientId = patient.Id, CreatorId = patient.UserId }) };
        await using var onStandIn = I9Fixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", I9Fixture.Database);
            outside.Point(b);
        });
        using var standInScope = onStandIn.Services.CreateScope();
        await standInScope.ServiceProvider.GetRequiredService<ITaxService>().SendReceptionInvoicesAsync(receptions.Select(x => x.Id).ToArray());
    }

    private static async Task<T> SaveAsync<T>(IServiceScope scope, T entity) where T : class
    {
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
        return entity;
    }
}
