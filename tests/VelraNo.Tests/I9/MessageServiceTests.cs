using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.I9;

/// <summary>The chat's default messages, kept per user.</summary>
[Collection("I9")]
public class MessageServiceTests(I9Fixture fx)
{
    private async Task<int> SaveUser()
    {
        var context = fx.Get<ApplicationDbContext>();
        var user = new User { FirstName = "Sara", LastName = "Navid", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
        context.Add(user);
        await context.SaveChangesAsync();
        return user.Id;
    }

    /// <summary>The rest of the test runs as a request of this user (not async, so the request stays set for the caller).</summary>
    private void SignIn(int userId)
    {
        fx.AsRequest("");
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, userId.ToString())]));
    }

    [Fact]
    public async Task A_user_keeps_edits_and_deletes_only_their_own_default_messages()
    {
        SignIn(await SaveUser());
        var messages = fx.Get<IMessageService>();
        var added = await messages.AddDefaultChatMessageAsync(new() { Text = "hello" });
        await messages.UpdateDefaultMessagesAsync(new() { Id = added.Id, Text = "hi" });
        Assert.Equal("hi", Assert.Single(await messages.GetDefaultMessagesAsync()).Text);

        SignIn(await SaveUser());
        Assert.Empty(await messages.GetDefaultMessagesAsync());
        var notMine = await Assert.ThrowsAsync<BadRequestException>(() => messages.DeleteDefaultMessagesAsync(added.Id));
        Assert.Equal("اطلاعات درخواستی یافت نشد", notMine.Message);
    }
}
