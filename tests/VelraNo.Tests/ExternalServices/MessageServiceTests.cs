/*
 * Checks the message service as different signed-in users. Each test saves new users and switches
 * between them with SignIn, which sets the user claim on the current request. It covers default
 * chat messages kept private to the user who made them. It also covers direct messages stored with
 * the signed-in user as sender and read from either side. The last test covers the chat's list of
 * a center's staff, built from department links.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The chat's default messages, kept per user.</summary>
[Collection("ExternalServices")]
public class MessageServiceTests(ExternalServicesFixture fx)
{
    private async Task<int> SaveUser()
    {
        // A new context for each save, so the user's id is set when it returns.
        var context = fx.Get<ApplicationDbContext>();
        // A ten-digit national code from a new Guid keeps users distinct across tests and runs on
        // the shared database.
        var user = new User { FirstName = "Sara", LastName = "Navid", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        context.Add(user);
        await context.SaveChangesAsync();
        return user.Id;
    }

    /// <summary>The rest of the test runs as a request of this user (not async, so the request stays set for the caller).</summary>
    private void SignIn(int userId)
    {
        // A new request scope with an empty Authorization header; only the NameIdentifier claim
        // identifies the user.
        fx.AsRequest("");
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, userId.ToString())]));
    }

    [Fact]
    public async Task A_user_keeps_edits_and_deletes_only_their_own_default_messages()
    {
        SignIn(await SaveUser());
        // Resolved once yet used after the second SignIn; the results below show the signed-in
        // user is read at each call.
        var messages = fx.Get<IMessageService>();
        var added = await messages.AddDefaultChatMessageAsync(new() { Text = "hello" });
        await messages.UpdateDefaultMessagesAsync(new() { Id = added.Id, Text = "hi" });
        Assert.Equal("hi", Assert.Single(await messages.GetDefaultMessagesAsync()).Text);

        SignIn(await SaveUser());
        // The second user sees none of the first user's default messages.
        Assert.Empty(await messages.GetDefaultMessagesAsync());
        // Deleting another user's default message is refused with a BadRequestException.
        var notMine = await Assert.ThrowsAsync<BadRequestException>(() => messages.DeleteDefaultMessagesAsync(added.Id));
        Assert.Equal("اطلاعات درخواستی یافت نشد", notMine.Message);
    }

    [Fact]
    public async Task A_message_is_sent_as_the_signed_in_user_and_both_sides_read_the_same_conversation()
    {
        var ali = await SaveUser();
        var sara = await SaveUser();
        var other = await SaveUser();
        SignIn(ali);
        var messages = fx.Get<IMessageService>();
        var sent = await messages.AddMessageAsync(new() { ReceiverId = sara, MessageText = "salam" });
        Assert.Equal((ali, sara), (sent.SenderId, sent.ReceiverId));
        SignIn(sara);
        await messages.AddMessageAsync(new() { ReceiverId = ali, MessageText = "salam ali" });
        // A message to a third user, which must not appear in Sara's conversation with Ali.
        await messages.AddMessageAsync(new() { ReceiverId = other, MessageText = "elsewhere" });

        // Sara, signed in, reads her conversation with Ali: both directions, in the order they
        // were sent.
        Assert.Equal(["salam", "salam ali"], (await messages.GetMessagesAsync(ali)).Select(x => x.MessageText));
        SignIn(ali);
        // From Ali's side the same two messages show.
        Assert.Equal(2, (await messages.GetMessagesAsync(sara)).Count());
    }

    [Fact]
    public async Task The_chat_lists_the_centers_staff_whose_links_are_live()
    {
        var context = fx.Get<ApplicationDbContext>();
        // The whole graph is saved in one SaveChanges, so no ids are needed beforehand.
        var clinic = new Clinic { Name = "chat", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        var department = new Department { Title = "chat", Clinic = clinic };
        var doctor = new Doctor { User = new User { FirstName = "Dr", LastName = "Pak", UniqueId = Guid.NewGuid() }, MedicalSystemCode = "9", Expertise = new Expertise { Title = "e" } };
        // The doctor is in two departments of the clinic but must be listed once; the secretary's
        // link is marked deleted and must not be listed.
        context.AddRange(new DoctorDepartment { Doctor = doctor, Department = department }, new DoctorDepartment { Doctor = doctor, Department = new Department { Title = "chat 2", Clinic = clinic } },
            new SecretaryDepartment { Secretary = new User { FirstName = "Old", LastName = "Desk", UniqueId = Guid.NewGuid() }, Department = department, IsDelete = true });
        await context.SaveChangesAsync();

        var users = await fx.Get<IMessageService>().GetChatUsersAsync(clinic.Id, null);
        // FullName is the first and last name joined by a space.
        Assert.Equal("Dr Pak", Assert.Single(users).FullName);
    }
}
