/*
 * Exercises the doctor, user and reception-payment repositories and the gallery image mapping on
 * the repositories group's own database, which every test of the Repositories collection shares.
 * Each test saves its rows through the fixture, where every save uses a context of its own. It
 * then resolves the repository from a fresh scope bound to the office under test, so reads go to
 * the database instead of entities the scope already tracks.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.DrSite;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Repository;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Persistence;

[Collection("Repositories")]
public class RepositoryTests(RepositoriesFixture fixture)
{
    [Fact]
    public async Task The_centers_doctors_and_assistants_are_searched_in_id_order()
    {
        // The saved center supplies the Department, Office, Patient and Bank the tests below
        // attach their rows to.
        var center = await ReceptionCenter.SaveAsync(fixture);
        var doctors = new List<Doctor>();
        // Both doctors share one first name, so the search matches two rows and the order of the
        // results can be checked.
        foreach (var name in new[] { "Reza", "Reza" })
        {
            var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "m", User = new User { FirstName = name, LastName = "Amini" }, Expertise = new Expertise { Title = "e" } });
            await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = center.Department.Id });
            doctors.Add(doctor);
        }
        var assistant = await fixture.SaveAsync(new User { FirstName = "Mina", LastName = "Rad" });
        await fixture.SaveAsync(new AssistantDepartment { AssistantId = assistant.Id, DepartmentId = center.Department.Id, PersonnelNumber = "1" });
        // Scopes the search to this test's office, so rows saved by other tests are not counted.
        using var scope = fixture.Scope(officeId: center.Office.Id);
        var centerInfo = new BaseCenterDto(null, center.Office.Id);

        var foundDoctors = await scope.ServiceProvider.GetRequiredService<IDoctorRepository>().GetDoctorsAsync("Reza", centerInfo);
        var foundAssistants = await scope.ServiceProvider.GetRequiredService<IUserRepository>().GetAssistantsAsync("Mina", centerInfo);

        // Results must come back in the order of the doctors list, which is the order in which
        // they were saved.
        Assert.Equal(doctors.Select(x => x.Id), foundDoctors.Select(x => x.Id));
        // The assistant's Name is the first and last name joined by a space, and its Type is the
        // character 'a'.
        Assert.Equal(("Mina Rad", 'a'), (Assert.Single(foundAssistants).Name, foundAssistants[0].Type));
    }

    [Fact]
    public async Task Two_payments_through_one_bank_are_read_and_removed()
    {
        var center = await ReceptionCenter.SaveAsync(fixture);
        // Both payments, of 300 and 200, go through the same bank.
        var reception = await fixture.SaveAsync(new Reception
        {
            PatientId = center.Patient.Id, CreatorId = center.Patient.UserId, OfficeId = center.Office.Id,
            ReceptionPayments = [new ReceptionPayment { BankId = center.Bank.Id, Amount = 300 }, new ReceptionPayment { BankId = center.Bank.Id, Amount = 200 }]
        });
        using var scope = fixture.Scope(officeId: center.Office.Id);
        var repository = scope.ServiceProvider.GetRequiredService<IReceptionPaymentsRepository>();

        var payments = await repository.GetAllByReceptionIdAsync(reception.Id);
        // Remove only stages the deletions, and the save on the scope's context below writes them
        // to the database.
        repository.Remove(payments);
        await fixture.Context(scope).SaveChangesAsync();

        // Each payment comes back with its Bank loaded, and both carry the same bank name.
        Assert.Equal(["Melli", "Melli"], payments.Select(x => x.Bank.Name));
        Assert.False(await fixture.Context(scope).ReceptionPayments.AnyAsync(x => x.ReceptionId == reception.Id));
    }

    [Fact]
    public async Task A_site_gallery_image_of_a_kilobyte_is_valid_and_kept_whole()
    {
        // Casting to byte wraps every 256, so i = 256 gives 0 and i = 1023 gives 255: the array
        // holds four runs of 0 to 255.
        var picture = new DrSiteImageGallery { Image = Enumerable.Range(0, 1024).Select(i => (byte)i).ToArray(), ImageType = DrSiteGalleryImageType.Center };
        // Passing true validates all properties, so any length attribute on Image would have to
        // accept 1024 bytes.
        Assert.True(Validator.TryValidateObject(picture, new ValidationContext(picture), new List<ValidationResult>(), true));
        await fixture.SaveAsync(picture);
        using var scope = fixture.Scope();
        var context = fixture.Context(scope);

        // No maximum length is configured for Image, so its column is not bounded.
        Assert.Null(context.Model.FindEntityType(typeof(DrSiteImageGallery))!.FindProperty(nameof(DrSiteImageGallery.Image))!.GetMaxLength());
        // Reading the image back in a fresh scope and comparing it byte by byte shows that none of
        // it was cut off.
        Assert.Equal(picture.Image, (await context.DrSiteImageGallery.SingleAsync(x => x.Id == picture.Id)).Image);
    }
}
