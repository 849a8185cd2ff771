/*
 * Drives the center notification, drug repository, para clinic repository and partner sign-in
 * services against the database shared by the ExternalServices collection. Each test adds its own
 * rows, tagged with a fresh value from Unique, and reads them back through ApplicationDbContext or
 * the service's own query. It then removes them, so a SingleAsync by that value only ever meets
 * this run's row. Failing lookups are checked through BadRequestException and, where asserted, its
 * message.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterNotification;
using VelraNo.Application.DTOs.Requests.DoctorReasonForReference;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The notification and insurer repository services, on the external services' database.</summary>
[Collection("ExternalServices")]
public class RepositoryServicesTests(ExternalServicesFixture fx)
{
    /// <summary>
    /// Twelve hex characters of a new Guid. It serves as a title, national number or service id, so
    /// a query by it matches only the row this test made.
    /// </summary>
    private static string Unique() => Guid.NewGuid().ToString("N")[..12];

    [Fact]
    public async Task A_notification_is_added_updated_listed_and_deleted()
    {
        var title = Unique();
        await fx.Get<ICenterNotificationService>().AddAsync(new AddCenterNotificationRequestDto
            { Title = title, Text = "t", Type = CenterNotificationType.Warning, IsPublic = true, BeginningDate = DateTime.Today, EndingDate = DateTime.Today.AddDays(3) });
        // The saved row is found again by its unique title to learn its Id and check the stored
        // type and public flag.
        var saved = await fx.Get<ApplicationDbContext>().CenterNotifications.SingleAsync(x => x.Title == title);
        Assert.Equal((CenterNotificationType.Warning, true), (saved.Type, saved.IsPublic));

        await fx.Get<ICenterNotificationService>().UpdateAsync(new UpdateCenterNotificationDto
            { Id = saved.Id, Title = title, Text = "changed", IsPublic = false, BeginningDate = saved.BeginningDate, EndingDate = saved.EndingDate });
        // AsNoTracking makes the query build the row from the database instead of returning an
        // entity already tracked, so the check sees what UpdateAsync stored.
        var updated = await fx.Get<ApplicationDbContext>().CenterNotifications.AsNoTracking().SingleAsync(x => x.Id == saved.Id);
        Assert.Equal(("changed", false), (updated.Text, updated.IsPublic));

        var context = fx.Get<ApplicationDbContext>();
        // Listing with IsPublic false is expected to return exactly the private notifications tied
        // to neither a clinic nor an office. The count is read from the table at that moment
        // rather than fixed, since other rows may share the database.
        var privateCount = await context.CenterNotifications.CountAsync(x => x.ClinicId == null && x.OfficeId == null && !x.IsPublic);
        Assert.Equal(privateCount, (await fx.Get<ICenterNotificationService>().GetAsync(new() { IsPublic = false })).Count());

        await fx.Get<ICenterNotificationService>().DeleteAsync(saved.Id);
        Assert.False(await fx.Get<ApplicationDbContext>().CenterNotifications.AnyAsync(x => x.Id == saved.Id));
    }

    [Fact]
    public async Task A_missing_notification_cannot_be_updated_or_deleted()
    {
        var service = fx.Get<ICenterNotificationService>();
        // Id -1 matches no notification. Update must fail with the not-found message, and delete
        // must fail as well.
        Assert.Equal("اطلاعات  اطلاعیه یافت نشد", (await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new() { Id = -1 }))).Message);
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(-1));
    }

    [Fact]
    public async Task A_salamat_drug_is_added_listed_and_removed()
    {
        var service = fx.Get<IDrugRepoService>();
        var code = Unique();
        // The Id in the request is not what the test relies on. The row is identified afterwards
        // by the returned id and found through its unique national number.
        var id = await service.AddSalamatDrugAsync(new SalamatDrugRepoDto { Id = 999999, Fullname = "Amoxicillin", Format = "CAP", Nationalnumber = code, Genericcode = "g1", Count = 2 });

        var saved = await service.GetSalamatDrugs().SingleAsync(x => x.Nationalnumber == code);
        Assert.Equal((id, "Amoxicillin", 2), (saved.Id, saved.Fullname, saved.Count));
        await fx.Get<IDrugRepoService>().RemoveSalamatDrugAsync(id);
        Assert.False(await fx.Get<IDrugRepoService>().GetSalamatDrugs().AnyAsync(x => x.Id == id));
        // A second removal of the same id fails with the drug's not-found message.
        Assert.Equal("اطلاعات دارو یافت نشد", (await Assert.ThrowsAsync<BadRequestException>(() => fx.Get<IDrugRepoService>().RemoveSalamatDrugAsync(id))).Message);
    }

    [Fact]
    public async Task Tamin_and_salamat_para_clinics_are_added_listed_and_removed()
    {
        var service = fx.Get<IParaClinicRepoService>();
        var code = Unique();
        // The same code serves as the Tamin service id and the Salamat national number. Each list
        // is queried on its own, so the two rows never meet.
        var taminId = await service.AddTaminParaClinicAsync(new TaminParaClinicRepoDto { SrvId = code, SrvName = "CBC", DoseCode = "1", ParGrpDesc = "lab" });
        var salamatId = await service.AddSalamatParaClinicAsync(new SalamatParaClinicRepoDto { Name = "MRI", NationalNumber = code, ServiceType = "imaging", Description = "d" });

        Assert.Equal(taminId, (await service.GetTaminPraClinics().SingleAsync(x => x.SrvId == code)).Id);
        Assert.Equal("MRI", (await service.GetSalamatPraClinics().SingleAsync(x => x.NationalNumber == code)).Name);

        await fx.Get<IParaClinicRepoService>().RemoveTaminParaClinicAsync(taminId);
        await fx.Get<IParaClinicRepoService>().RemoveSalamatParaClinicAsync(salamatId);
        Assert.False(await fx.Get<IParaClinicRepoService>().GetTaminPraClinics().AnyAsync(x => x.Id == taminId));
        Assert.False(await fx.Get<IParaClinicRepoService>().GetSalamatPraClinics().AnyAsync(x => x.Id == salamatId));
        // Removing the Salamat entry again fails once it is gone.
        await Assert.ThrowsAsync<BadRequestException>(() => fx.Get<IParaClinicRepoService>().RemoveSalamatParaClinicAsync(salamatId));
    }
}

/// <summary>The partner applications' sign-in by secret key.</summary>
[Collection("ExternalServices")]
public class IntegrateApplicationsServiceTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task A_partner_signs_in_by_its_key_unless_the_key_is_unknown_or_the_app_deleted()
    {
        var context = fx.Get<ApplicationDbContext>();
        var key = Guid.NewGuid().ToString("N");
        // The app is saved directly, so its generated Id can be compared with the one carried by
        // the token.
        var app = new IntegrateApplication { Name = "partner", SecretKey = key };
        context.Add(app);
        await context.SaveChangesAsync();
        var service = fx.Get<IIntegrateApplicationsService>();

        var token = await service.Login(new() { SecretKey = key });
        // The token returned by Login must carry the app's Id, as read back through IJwtService.
        Assert.Equal(app.Id, fx.Get<IJwtService>().GetIntegrateAppIdByToken(token.Token));

        // A key with one extra character is unknown and fails with the wrong-credentials message.
        var unknown = await Assert.ThrowsAsync<BadRequestException>(() => service.Login(new() { SecretKey = key + "x" }));
        Assert.Equal("اطلاعات ورود به سامانه شما صحیح نمی باشد", unknown.Message);
        // Flagging the tracked app as deleted and saving makes the same key fail with a different
        // message than an unknown key, so the service tells the two cases apart.
        app.IsDelete = true;
        await context.SaveChangesAsync();
        var deleted = await Assert.ThrowsAsync<BadRequestException>(() => service.Login(new() { SecretKey = key }));
        Assert.Equal("اکانت شما غیر فعال است", deleted.Message);
    }
}
