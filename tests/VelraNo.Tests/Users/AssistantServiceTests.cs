/*
 * Checks the assistant service in two ways: turning an existing user, found by national code, into
 * the clinic's assistant with stored details, and listing shared folders for the calling
 * assistant. Rows are seeded through the Users fixture. The service is resolved from a scope given
 * the clinic id, and in the second test also the assistant's user id. Results are read back with
 * no-tracking queries.
 */
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.Assitant;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.Users;

[Collection("Users")]
public class AssistantServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task An_existing_user_becomes_the_centers_assistant_once_with_the_details_of_the_request()
    {
        var clinic = await fixture.ClinicAsync("assistants");
        var user = await fixture.SaveAsync(new User { UserName = "asst", NationalCode = "7770002222", FirstName = "a" });
        using var scope = fixture.Scope(clinicId: clinic.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAssistantService>();
        // The request names the user only by national code and carries no clinic id. AddAsync must
        // find the existing user and return that user's id.
        var request = new CreateAssistantDto { NationalCode = user.NationalCode, ServiceDeliveryDurationInMinutes = 25, WithoutLogin = true };

        Assert.Equal(user.Id, (await service.AddAsync(request, useTransaction: false)).Id);

        var detail = await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().AssistantDetails.AsNoTracking()
            .SingleAsync(x => x.AssistantId == user.Id);
        // One tuple compares all three stored detail fields. ClinicId can only come from the
        // scope, because the request does not set it.
        Assert.Equal((25, true, clinic.Id), (detail.ServiceDeliveryDurationInMinutes, detail.WithoutLogin, detail.ClinicId));
        var read = await service.GetAsync(user.Id);
        Assert.Equal((user.Id, "a", 25, true), (read.Id, read.FirstName, read.ServiceDeliveryDurationInMinutes, read.WithoutLogin));
        // A second AddAsync for the same user is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(request, false));
    }

    [Fact]
    public async Task An_assistant_sees_the_shared_folders_of_the_center_it_belongs_to_and_without_a_licence_cannot_be_toggled()
    {
        var clinic = await fixture.ClinicAsync("shared-folders");
        var department = await fixture.SaveAsync(new Department { Title = "d", ClinicId = clinic.Id });
        var assistant = await fixture.SaveAsync(new User { FirstName = "folder-assistant" });
        var link = await fixture.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = department.Id });
        var folder = await fixture.SaveAsync(new SharedFolder { Name = "scans", ClinicId = clinic.Id, Users = [new SharedFolderUser { AssistantId = assistant.Id }] });
        // This folder also lists the assistant but has no ClinicId. Assert.Single on the listing
        // proves it is left out.
        await fixture.SaveAsync(new SharedFolder { Name = "elsewhere", Users = [new SharedFolderUser { AssistantId = assistant.Id }] });
        using (var scope = fixture.Scope(assistant.Id, clinic.Id))
        {
            var service = scope.ServiceProvider.GetRequiredService<IAssistantService>();
            var listed = Assert.Single(await service.GetSharedFolders());
            Assert.Equal((folder.Id, "scans"), (listed.Id, listed.Name));
            // Toggling is refused here, and the check below shows the refusal leaves the
            // assistant's department link undeleted.
            await Assert.ThrowsAsync<BadRequestException>(() => service.ToggleAssistantStateAsync(new DeleteCenterObject { Id = assistant.Id }));
        }
        // A plain scope, with no user or clinic, is enough to read the link row directly.
        using var check = fixture.Scope();
        Assert.False((await fixture.Context(check).AssistantDepartments.AsNoTracking().SingleAsync(x => x.Id == link.Id)).IsDelete);
    }
}
