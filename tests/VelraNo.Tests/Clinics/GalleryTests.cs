/*
 * Tests the gallery service end to end against a Loopback server whose replies are set with
 * api.Answer just before each call that needs one. The factory is pointed at the server's URL. The
 * scope gets a hand-built HttpContext whose claims carry the user and office ids, along with a
 * loopback address and a bearer header. One file then goes through add, list, read, dates, update
 * and delete, and the database row and the recorded file-store call are checked along the way.
 */
using System.Net;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Center;
using VelraNo.Application.DTOs.Requests.Gallery;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.Common;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A patient's gallery, its files kept by the file store (a loopback server stands in for it).
/// </summary>
[Collection("Clinics")]
public class GalleryTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_gallery_file_is_stored_listed_read_dated_updated_and_deleted()
    {
        await using var api = new Loopback();
        await api.StartAsync();
        await using var factory = fx.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:FileStoreBaseUrl", api.Url));
        var office = await fx.Office();
        var user = await fx.User();
        var patient = await fx.Patient();
        var type = await fx.SaveAsync(new GalleryImageType { Title = "Skin" });
        var doctor = await fx.SaveAsync(new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(VelraNo.Shared.AppEnums.AppUserType.Doctor), Expertise = new Expertise { Title = "Skin" } });
        using var scope = factory.Services.CreateScope();
        // The identity gets the authentication type Bearer, so it counts as authenticated. The
        // saved row's office, checked below, comes from the OfficeId claim.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, user.Id.ToString()), new Claim(CustomClaimTypes.OfficeId, office.Id.ToString())], "Bearer")),
            Connection = { RemoteIpAddress = IPAddress.Loopback },
            Request = { Headers = { Authorization = "Bearer caller" } }
        };
        var service = scope.Get<IGalleryService>();
        var bytes = Encoding.UTF8.GetBytes("scan");
        // A plain text file is enough here, since every reply from the file store is set by the
        // test.
        var file = new FormFile(new MemoryStream(bytes), 0, bytes.Length, "Files", "scan.txt") { Headers = new HeaderDictionary(), ContentType = "text/plain" };

        // An unknown patient is refused with BadRequestException, before any reply has been set.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddGalleryAsync(new AddGalleryImageDto { ImageTypeId = type.Id, PatientId = int.MaxValue, Files = [file] }));
        // The reply to the upload gives the new file's id, 41.
        api.Answer(200, """{"data":[41]}""");
        await service.AddGalleryAsync(new AddGalleryImageDto { ImageTypeId = type.Id, PatientId = patient.Id, DoctorId = doctor.Id, Files = [file], TakePictureDate = new DateTime(2031, 2, 3), TakePicturePlace = "room 2", Comment = "front" });
        var gallery = await fx.Context(scope).Galleries.AsNoTracking().SingleAsync(x => x.PatientId == patient.Id);
        // The row keeps the store's id 41 as ImageId, along with the uploaded file's name, the
        // office from the claim and the picture details as sent.
        Assert.Equal((41, "scan.txt", office.Id, new DateTime(2031, 2, 3), "room 2", "front"), (gallery.ImageId, gallery.FileName, gallery.OfficeId.Value, gallery.TakePictureDate, gallery.TakePicturePlace, gallery.Comment));

        // The list reply holds file 41 with its content. The service is expected to return that
        // content under the gallery row's own id.
        api.Answer(200, """{"data":{"list":[{"id":41,"file":"c2Nhbg=="}],"pagination":{"pageNumber":1,"pageSize":10,"totalCount":1}}}""");
        var listed = Assert.Single((await service.GetGalleriesAsync(new GetGalleriesPrams { PatientId = patient.Id, PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal((gallery.Id, "c2Nhbg=="), (listed.Id, listed.Image));
        api.Answer(200, """{"data":{"file":"c2Nhbg=="}}""");
        Assert.Equal("c2Nhbg==", (await service.GetGalleryAsync(gallery.Id)).Image);
        // The dates for this doctor and patient are the day the row was created, not its
        // TakePictureDate.
        Assert.Equal([gallery.CreateDate.Date], await service.GetGalleryDates(new GetGalleryDatesParams { DoctorId = doctor.Id, PatientId = patient.Id }));

        var other = await fx.SaveAsync(new GalleryImageType { Title = "Hair" });
        // This update sends no Image; the new type, place and comment are then read back from the
        // database.
        await service.UpdateGalleryAsync(new UpdateGalleryDto { Id = gallery.Id, ImageTypeId = other.Id, PatientId = patient.Id, DoctorId = doctor.Id, TakePictureDate = new DateTime(2031, 2, 4), TakePicturePlace = "room 3", Comment = "side" });
        // is var g always matches; it only names the row so that three of its fields can be
        // compared as one tuple.
        Assert.Equal((other.Id, "room 3", "side"), (await fx.Context(scope).Galleries.AsNoTracking().SingleAsync(x => x.Id == gallery.Id)) is var g ? (g.ImageTypeId, g.TakePicturePlace, g.Comment) : default);
        // Updating an id that no gallery has throws BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateGalleryAsync(new UpdateGalleryDto { Id = int.MaxValue, ImageTypeId = other.Id, PatientId = patient.Id }));

        // The reply to the delete carries no data.
        api.Answer(200, """{"data":null}""");
        await service.DeleteGalleryAsync(new DeleteCenterObject { Id = gallery.Id });
        // The file-store call checked is a DELETE on the MedicalFile path that ends in the stored
        // id 41.
        Assert.Equal(("DELETE", "/api/FileStore/MedicalFile/41"), (api.Calls[0].Method, api.Calls[0].Path));
        // The gallery row is no longer found after the delete.
        Assert.False(await fx.Context(scope).Galleries.AnyAsync(x => x.Id == gallery.Id));
    }
}
