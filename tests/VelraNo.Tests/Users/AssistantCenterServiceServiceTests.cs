/*
 * Checks how an assistant's share of a clinic's service is kept and used. A share is added, listed
 * with its day and night amounts, copied to another assistant, updated and deleted. Reception
 * picks shares by insurance contract. Each test makes its own clinic and saves assistants as users
 * with the Assistant user type. All shares use the Amount payment method, whose calculation basis
 * comes back as 100.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Assistant;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class AssistantCenterServiceServiceTests(UsersFixture fixture)
{
    /// <summary>
    /// Saves a user with the Assistant user type and nothing else set.
    /// </summary>
    private Task<User> AssistantAsync() => fixture.SaveAsync(new User { UserTypes = [new UserType { UserTypeId = AppUserType.Assistant }] });

    /// <summary>
    /// The night amount is half the day amount by integer division, so 300 gives 150 and 100 gives
    /// 50.
    /// </summary>
    private static AssistantCenterServiceDto Amount(int serviceDetailId, long amount) =>
        new() { ServiceDetailId = serviceDetailId, PaymentMethod = CenterServicePaymentMethodForProvider.Amount, AssistantFinancialAmount = amount, NightAssistantFinancialAmount = amount / 2 };

    [Fact]
    public async Task An_assistants_share_is_added_listed_per_shift_copied_to_another_assistant_updated_and_deleted()
    {
        var clinic = await fixture.ClinicAsync("assistant services");
        var (from, to) = (await AssistantAsync(), await AssistantAsync());
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, ServiceCost = 900, ServiceDetail = new ServiceDetail { Title = "dressing", ClinicId = clinic.Id } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAssistantCenterServiceService>();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

        // The 900 price comes from the saved CenterServiceDetail; the share itself carries only
        // the assistant's amounts.
        await service.AddAssistantCenterServiceAsync(new AddAssistantCenterServiceDto { ClinicId = clinic.Id, AssistantId = from.Id, CenterServices = [Amount(detail.ServiceDetailId, 300)] });
        var listed = Assert.Single(await service.GetServicesAsync(new GetAssistantCenterServiceIdParams { AssistantId = from.Id, ClinicId = clinic.Id }));
        // Price 900 is the center's service cost, 300 and 150 are the day and night amounts, the
        // basis for an amount is 100, and the clinic's name is included.
        Assert.Equal((900L, 300L, 150L, 100m, clinic.Name), (listed.Price, listed.AssistantFinancial.AssistantFinancialAmount.Value, listed.NightAssistantFinancial.AssistantFinancialAmount.Value, listed.AssistantFinancial.CalculationBasisPercent, listed.ClinicName));

        var source = await context.AssistantCenterServices.AsNoTracking().SingleAsync(x => x.AssistantId == from.Id);
        // The target list names the same assistant twice; the SingleAsync below shows only one
        // copy is made.
        var copy = new CopyAssistantServiceDto { AssistantCenterServiceIds = [source.Id], AssistantIds = [to.Id, to.Id] };
        await service.CopyAssistantCenterServicesAsync(copy);
        // Copying the same share to the same assistant a second time is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CopyAssistantCenterServicesAsync(copy));
        var copied = await context.AssistantCenterServices.AsNoTracking().SingleAsync(x => x.AssistantId == to.Id);
        // The copy keeps the source's amount of 300 and its clinic.
        Assert.Equal((300L, clinic.Id), (copied.AssistantFinancialAmount.Value, copied.ClinicId));

        // Only the copy is changed, to 400.
        await service.UpdateAssistantCenterServiceAsync(new UpdateAssistantCenterServiceDto { Id = copied.Id, PaymentMethod = CenterServicePaymentMethodForProvider.Amount, AssistantFinancialAmount = 400 });
        // The duplicated id in the delete list still removes just the source share.
        await service.DeleteAssistantCenterServiceAsync(new DeleteAssistantCenterServiceRequestDto { Ids = [source.Id, source.Id] });
        var left = await context.AssistantCenterServices.AsNoTracking().SingleAsync(x => x.ServiceDetailId == detail.ServiceDetailId);
        // The one row left for this service detail is the copy, with 400 and basis 100.
        Assert.Equal((to.Id, 400L, 100m), (left.AssistantId, left.AssistantFinancialAmount.Value, left.CalculationBasisPercent));
        // Deleting an id that is already gone is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAssistantCenterServiceAsync(new DeleteAssistantCenterServiceRequestDto { Ids = [source.Id] }));
    }

    [Fact]
    public async Task Reception_lists_the_assistants_services_of_the_contract_it_is_asked_for()
    {
        var clinic = await fixture.ClinicAsync("assistant reception");
        var assistant = await AssistantAsync();
        // The contract gets a main tariff of the same clinic, and the service detail below is tied
        // to this contract.
        var contract = await fixture.SaveAsync(new InsuranceContract { ClinicId = clinic.Id, MainCenterTariff = new CenterTariff { ClinicId = clinic.Id, Title = "t" } });
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ClinicId = clinic.Id, InsuranceContractId = contract.Id, ServiceCost = 700, ServiceDetail = new ServiceDetail { Title = "injection", ClinicId = clinic.Id } });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAssistantCenterServiceService>();
        await service.AddAssistantCenterServiceAsync(new AddAssistantCenterServiceDto { ClinicId = clinic.Id, AssistantId = assistant.Id, CenterServices = [Amount(detail.ServiceDetailId, 100)] });
        // A local helper that builds a reception request for this assistant with the given
        // contract id and empty Tamin service codes and national codes.
        GetAssistantCenterServicesForReceptionParams Ask(int? contractId) => new() { ClinicId = clinic.Id, AssistantId = assistant.Id, InsuranceContractId = contractId, TaminSrvCodes = [], NationalCodes = [] };

        // A reception request without a contract id is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetAssistantCenterServicesForReceptionAsync(Ask(null)));
        var listed = Assert.Single(await service.GetAssistantCenterServicesForReceptionAsync(Ask(contract.Id)));

        var share = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantCenterServices.AsNoTracking().SingleAsync(x => x.AssistantId == assistant.Id);
        // The listed item is the saved share, carrying its service detail and the 700 cost from
        // the contract's service detail.
        Assert.Equal((share.Id, detail.ServiceDetailId, 700L), (listed.Id, listed.ServiceDetailId, listed.ServiceCost));
    }
}
