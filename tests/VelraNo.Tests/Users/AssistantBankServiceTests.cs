/*
 * Checks the assistant bank account service inside one clinic's scope. It also checks that the
 * assistant and doctor services offer the same account classifications and types. The first test
 * creates an account, updates it, lists it by assistant and name, and deletes it, after which
 * fetching it fails. The second compares the lookup lists with the enum values.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AssistantBank;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class AssistantBankServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task An_assistants_account_is_kept_in_the_center_it_was_made_in_then_edited_and_deleted()
    {
        var clinic = await fixture.ClinicAsync("assistant banks");
        var assistant = await fixture.SaveAsync(new User { UserName = "bank-assistant" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAssistantBankService>();

        // int.MaxValue is an assistant id that no saved user has, so creation is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateAssistantBankDto { Name = "x", AssistantId = int.MaxValue }));
        var bank = await service.CreateAsync(new CreateAssistantBankDto { Name = "Melli", AirplayNumber = "0101", AssistantId = assistant.Id, BankAccountType = BankAccountType.Sharing });
        // The update changes both the name and the number; the later search for "Melli" still
        // matches "Melli 2".
        await service.UpdateAsync(new UpdateAssistantBankDto { Id = bank.Id, Name = "Melli 2", AirplayNumber = "0202", AssistantId = assistant.Id, BankAccountType = BankAccountType.Sharing });

        var listed = Assert.Single(await service.GetAsync(assistant.Id, "Melli"));
        // AirplayNumber is read back as AccountNumber and BankAccountType as AccountTypeId. The
        // created account's ClinicId equals the scope's clinic, although the create request gave
        // none.
        Assert.Equal((bank.Id, "Melli 2", "0202", BankAccountType.Sharing, clinic.Id), (listed.Id, listed.Name, listed.AccountNumber, listed.AccountTypeId, bank.ClinicId));
        await service.DeleteAsync(bank.Id);
        // After the delete, fetching by id is refused with BadRequestException instead of
        // returning null.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByIdAsync(bank.Id));
    }

    [Fact]
    public void The_account_classifications_and_types_list_every_value_of_their_enums_for_assistants_and_doctors()
    {
        // This scope has no clinic; the lookups are asked for without one.
        using var scope = fixture.Scope();
        var assistants = scope.ServiceProvider.GetRequiredService<IAssistantBankService>();
        var doctors = scope.ServiceProvider.GetRequiredService<IDoctorBankService>();

        // The ids must equal the enum values in the order Enum.GetValues returns them, which is by
        // value.
        Assert.Equal(Enum.GetValues<BankAccountClassification>().Select(x => (int)x), assistants.GetAccountClassification().Select(x => x.Id));
        Assert.Equal(Enum.GetValues<BankAccountType>().Select(x => (int)x), assistants.GetAccountTypes().Select(x => x.Id));
        Assert.Equal(assistants.GetAccountClassification().Select(x => x.Title), doctors.GetAccountClassification().Select(x => x.Title));
        Assert.Equal(assistants.GetAccountTypes().Select(x => x.Title), doctors.GetAccountTypes().Select(x => x.Title));
        // Every account type must come with a title that is not empty.
        Assert.DoesNotContain(doctors.GetAccountTypes(), x => string.IsNullOrEmpty(x.Title));
    }
}
