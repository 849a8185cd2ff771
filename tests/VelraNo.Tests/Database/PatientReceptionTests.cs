/*
 * Starts the whole web app against a PostgreSQL database that was dropped just before, so the
 * start itself has to create the schema. The test then saves a patient and a reception through the
 * app's repositories and unit of work in one scope, and reads the reception back in a second
 * scope. Because the second scope is new, the values come from the database rather than from
 * entities still held in memory.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Repository;
using VelraNo.Persistence.DataContext;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Tests.Database;

public class PatientReceptionTests
{
    /// <summary>
    /// The environment variable adds a suffix to the database name, so separate test runs can each
    /// use their own database.
    /// </summary>
    private static readonly string TestDatabase = $"Host=127.0.0.1;Port=5432;Database=velrano_test{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";

    [Fact]
    public async Task The_start_creates_the_schema_and_a_patient_and_a_reception_are_saved_and_read_back()
    {
        // The test database is dropped first, so the start has to create it and its schema.
        using (var context = new ApplicationDbContext(new DbContextOptionsBuilder<ApplicationDbContext>().UsePostgreSqlStandIn(TestDatabase).Options))
            context.Database.EnsureDeleted();
        // UseSetting swaps in the test database's connection string before the app starts, so the
        // app's container and its start-up work against that database.
        await using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", TestDatabase));

        int receptionId;
        using (var scope = factory.Services.CreateScope())
        {
            var user = new User { FirstName = "Sara", LastName = "Karimi", NationalCode = "0012345678", UniqueId = Guid.NewGuid() };
            var patient = new Patient { User = user, SmsPhone = "09121234567" };
            // The patient owes the payable amount minus what was paid: 1500 - 500 = 1000, which
            // the read-back check expects.
            var reception = new Reception { Patient = patient, Creator = user, PayAble = 1500, Paid = 500, Comment = "first visit" };
            scope.ServiceProvider.GetRequiredService<IPatientRepository>().AddPatient(patient);
            scope.ServiceProvider.GetRequiredService<IReceptionRepository>().Add(reception);
            // The repositories only stage the new rows; this single SaveChangesAsync writes the
            // user, patient and reception together and gives the reception its id.
            await scope.ServiceProvider.GetRequiredService<IUnitOfWork>().SaveChangesAsync();
            receptionId = reception.Id;
        }

        using (var scope = factory.Services.CreateScope())
        {
            // The second argument of true is expected to load the patient, since the checks below
            // read the patient's name and phone.
            var read = await scope.ServiceProvider.GetRequiredService<IReceptionRepository>().GetReceptionAsync(receptionId, true);
            Assert.Equal("Sara Karimi", read.GetPatientName());
            Assert.Equal("09121234567", read.Patient.SmsPhone);
            Assert.Equal(1000, read.CalculatePatientDebt());
            Assert.Equal("first visit", read.Comment);
        }
    }
}
