/*
 * Runs a gallery picture through a FileStore.API process that is started on SQLite with a
 * temporary database file. The app's factory is pointed at that process's URL through
 * Setting:FileStoreBaseUrl. A request scope for a saved user and office then carries a center
 * token and a loopback address. It uploads a red PNG, reads it back, replaces it with a blue one
 * and reads again, each time comparing the Base64 the gallery returns with the bytes sent.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A patient's gallery picture, kept by FileStore.API itself (the program the solution built, on its stand-in provider).
/// </summary>
[Collection("OfficeRecords")]
public class GalleryPictureTests(OfficeRecordsFixture fx)
{
    [Fact]
    public async Task A_png_is_uploaded_through_the_gallery_read_back_and_replaced()
    {
        // A new file name each run, so each run's store starts without rows; the file is deleted
        // once the checks pass.
        var database = Path.Combine(Path.GetTempPath(), $"filestore-{Guid.NewGuid():N}.db");
        using var fileStore = await StandIn.StartAsync("FileStore.API", 1, _ =>
            ["--Database:Provider=Sqlite", $"--ConnectionStrings:FileStoreConnection=Data Source={database}"], "FileStore.API");
        // Only this derived factory uses the file store's URL; the fixture's own factory keeps its
        // settings.
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:FileStoreBaseUrl", fileStore.Url()));
        var office = await fx.SaveAsync(new Office { Title = "Skin", City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        var user = await fx.SaveAsync(new User { FirstName = "Sara", LastName = "Test", UniqueId = Guid.NewGuid() });
        var patient = await fx.SaveAsync(new Patient { User = new User { FirstName = "Nima", LastName = "Test", UniqueId = Guid.NewGuid() } });
        var type = await fx.SaveAsync(new GalleryImageType { Title = "Skin" });
        using var scope = factory.Scope(user.Id, office.Id);
        // A center token for the office from the app's own IJwtService, with a random CenterId.
        var token = scope.ServiceProvider.GetRequiredService<IJwtService>().CreateCenterToken(new BaseCenterDto(null, office.Id) { CenterId = Guid.NewGuid().ToString() }).Token;
        var request = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext;
        // The token becomes the current request's bearer header and the address is set to
        // loopback, both before the gallery service is resolved.
        request.Request.Headers.Authorization = "Bearer " + token;
        request.Connection.RemoteIpAddress = IPAddress.Loopback;
        var gallery = scope.ServiceProvider.GetRequiredService<IGalleryService>();
        // Two pictures in different colours, so the second read can tell the replacement from the
        // original.
        var (first, second) = (Png(SKColors.Red), Png(SKColors.Blue));

        await gallery.AddGalleryAsync(new AddGalleryImageDto { ImageTypeId = type.Id, PatientId = patient.Id, Files = [Form(first)] });
        var saved = fx.Context(scope).Galleries.Single(x => x.PatientId == patient.Id);
        // The patient's gallery row is found in the database and then read through the service;
        // its Image must be the Base64 of the uploaded bytes.
        Assert.Equal(Convert.ToBase64String(first), (await gallery.GetGalleryAsync(saved.Id)).Image);

        await gallery.UpdateGalleryAsync(new UpdateGalleryDto { Id = saved.Id, ImageTypeId = type.Id, PatientId = patient.Id, Image = Form(second) });
        Assert.Equal(Convert.ToBase64String(second), (await gallery.GetGalleryAsync(saved.Id)).Image);
        File.Delete(database);
    }

    /// <summary>A 2x2 picture, smaller as PNG than its JPEG would be, so the gallery keeps its bytes.</summary>
    private static byte[] Png(SKColor color)
    {
        using var bitmap = new SKBitmap(2, 2);
        bitmap.Erase(color);
        return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    /// <summary>
    /// Headers is set before ContentType, because FormFile keeps the content type in its Headers,
    /// which are otherwise null.
    /// </summary>
    private static IFormFile Form(byte[] png) =>
        new FormFile(new MemoryStream(png), 0, png.Length, "Files", "scan.png") { Headers = new HeaderDictionary(), ContentType = "image/png" };
}
